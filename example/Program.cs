// Plays the host's part on the stand-in in stubs/: loads the objects, runs frames, turns typed
// lines into button clicks and key presses and prints what the screen shows.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Builds the named objects the Hangman script looks up and marks each panel only by its
/// CanvasGroup alpha, then reads console lines. A single character is held as a key for one frame,
/// and a command word calls the script only while its panel is shown. Thirty idle frames follow
/// each line. The shown panels are then printed from the objects' names, texts and active flags.
/// </summary>
public static class Player
{
    // Builds the objects Hangman looks up by name and adds the script, as the scene would
    public static Hangman Load(bool debugLog)
    {
        // Emptying the scene first lets Load run again, as each test does, without leaving a
        // second set of same-named objects that Find could return first.
        Engine.Clear();
        Panel("Menu", null, 1f);
        GameObject game = Panel("Game", null, 0f);
        GameObject pieces = Make("Hangman", game);
        for (int i = 1; i <= 7; i++)
        {
            Make("Piece " + i, pieces);
        }
        Make("Letters", game).AddComponent<TextMeshProUGUI>();
        Make("Letter Holder", game);
        Make("Title", Panel("End Screen", game, 0f)).AddComponent<TextMeshProUGUI>();
        Make("Space", null);
        Make("Text", Make("Letter Pos", null)).AddComponent<TextMeshProUGUI>();

        Hangman hangman = Make("Game Manager", null).AddComponent<Hangman>();
        // The field is private, so it is set by reflection after the script is added and before
        // any frame runs, which lets Start see it; a renamed field makes GetField return null and
        // SetValue throw.
        typeof(Hangman).GetField("debugLog", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hangman, debugLog);
        return hangman;
    }

    private static GameObject Make(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name);
        // The constructor already made the object a root; SetParent detaches it first, so a null
        // parent keeps it among the roots once.
        gameObject.transform.SetParent(parent?.transform);
        return gameObject;
    }

    private static GameObject Panel(string name, GameObject parent, float alpha)
    {
        GameObject panel = Make(name, parent);
        panel.AddComponent<CanvasGroup>().alpha = alpha;
        return panel;
    }

    /// <summary>
    /// A missing or inactive object gives a null alpha, and null compared with 0 is false, so that
    /// panel counts as hidden.
    /// </summary>
    private static bool Shown(string name) => GameObject.Find(name)?.GetComponent<CanvasGroup>().alpha > 0f;

    private static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    public static void Main(string[] args)
    {
        Hangman hangman = Load(Array.IndexOf(args, "--debug") >= 0);
        string line = string.Empty;
        while (line != null)
        {
            if (line.Length == 1)
            {
                // 'q' becomes 'Q', which is 16 past 'A' and so KeyCode.Q; any other single
                // character is sent as Space.
                char key = char.ToUpper(line[0]);
                Engine.RunFrame(key >= 'A' && key <= 'Z' ? (KeyCode)(key - 'A') : KeyCode.Space);
            }
            else if (line == "start" && Shown("Menu")) { hangman.StartGame(); }
            else if (line == "exit" && Shown("Menu")) { hangman.QuitAll(); }
            else if (line == "menu" && Shown("Game")) { hangman.QuitGame(); }
            else if (line == "restart" && Shown("End Screen")) { hangman.RestartGame(); }

            //Let the fades end, then show the screen
            for (int i = 0; i < 30; i++)
            {
                Engine.RunFrame();
            }
            if (Application.quitCalled)
            {
                break;
            }
            if (Shown("Menu"))
            {
                Console.WriteLine("HANGMAN\n[start] [exit]");
            }
            if (Shown("Game"))
            {
                Transform slots = GameObject.Find("Letter Holder").transform;
                for (int i = 0; i < slots.childCount; i++)
                {
                    string text = slots.GetChild(i).name == "Space" ? " " : slots.GetChild(i).GetChild(0).GetComponent<TextMeshProUGUI>().text;
                    // Every thirteenth slot opens a new indented row, so slot 13 starts the second
                    // row; an empty text prints as an underscore.
                    Console.Write((i % 13 == 0 ? "\n  " : "") + (text == string.Empty ? "_" : text));
                }

                Transform pieces = GameObject.Find("Hangman").transform;
                Console.Write("\n\nWrong: " + Text("Letters") + "\nHangman: ");
                for (int i = 0; i < pieces.childCount; i++)
                {
                    Console.Write(pieces.GetChild(i).gameObject.activeSelf ? "#" : ".");
                }
                Console.WriteLine("\n[menu]");
            }
            if (Shown("End Screen"))
            {
                Console.WriteLine(Text("Title") + "\n[restart] [menu]");
            }
            Console.WriteLine();
            // ReadLine gives null at the end of input, which ends the loop.
            line = Console.ReadLine();
        }
    }
}
