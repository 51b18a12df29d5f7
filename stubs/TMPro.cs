// Stand-in for TextMeshPro, not TextMeshPro: only the member Hangman.cs and the example call.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = string.Empty;
    }
}
