/*
 * Checks the Hangman script only through what it leaves on named objects: slot names and texts
 * under Letter Holder, the Letters and Title texts, the pieces' active flags and the panel alphas.
 * The helpers read that state back. Each test starts a game through StartGame, sends keys with
 * Press and calls the script's public methods directly.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Each test loads the example's objects anew and drives frames through the stand-in
public class HangmanTests
{
    private static readonly string[] phrases = { "A Quick Brown Fox", "Foaming At The Mouth", "Elephant in the Room", "Keep Your Eyes Peeled", "Tough It Out", "A Busy Body", "Man of Few Words", "Up In Arms", "High And Dry", "Put a Sock In It", "Swinging For the Fences", "Roll With the Punches", "Happy as a Clam", "On the Same Page", "Cry Wolf", "Poke Fun At", "Go Out On a Limb" };
    private readonly Hangman hangman = Player.Load(false);

    /// <summary>
    /// The key is down on the first frame only, and the thirty idle frames after it let waits and
    /// fades run out, as the console loop does.
    /// </summary>
    private static void Frames(params KeyCode[] keys)
    {
        Engine.RunFrame(keys);
        for (int i = 0; i < 30; i++)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// Expects an upper-case letter, for example 'C' minus 'A' is 2, which is KeyCode.C.
    /// </summary>
    private static void Press(char letter) => Frames((KeyCode)(letter - 'A'));

    private static string Slots(Func<Transform, string> letter)
    {
        Transform holder = GameObject.Find("Letter Holder").transform;
        return string.Concat(Enumerable.Range(0, holder.childCount).Select(holder.GetChild).Select(s => s.name == "Space" ? " " : letter(s)));
    }

    // The letters as the slot names lay them, and as they are shown ("_" for one not found)
    private static string Layout() => Slots(s => s.name.Substring("Letter ".Length));

    /// <summary>
    /// Padding to one character turns an empty slot text into "_" and leaves a found letter as it
    /// is.
    /// </summary>
    private static string Found() => Slots(s => s.GetChild(0).GetComponent<TextMeshProUGUI>().text.PadLeft(1, '_'));

    // The words in rows of 13 slots, so a word split across two rows reads as two
    private static string Phrase()
    {
        string layout = Layout();
        // (length + 12) / 13 rounds up: a layout of 17 slots gives rows 0 to 12 and 13 to 16.
        var rows = Enumerable.Range(0, (layout.Length + 12) / 13).Select(r => layout.Substring(r * 13, Math.Min(13, layout.Length - r * 13)));
        // Splitting each row on spaces drops any padding, so the Contains asserts pass only if no
        // word runs past the end of a row.
        return string.Join(" ", rows.SelectMany(r => r.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
    }

    private static char[] Wrong() => "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Except(Layout()).ToArray();

    private static float Alpha(string name) => GameObject.Find(name).GetComponent<CanvasGroup>().alpha;

    /// <summary>
    /// Title lies under End Screen, which Find skips while it is inactive, so this gives null there
    /// instead of throwing; the tests read that null as no end screen yet.
    /// </summary>
    private static string Text(string name) => GameObject.Find(name)?.GetComponent<TextMeshProUGUI>().text;

    private static bool[] Pieces()
    {
        Transform pieces = GameObject.Find("Hangman").transform;
        return Enumerable.Range(0, pieces.childCount).Select(i => pieces.GetChild(i).gameObject.activeSelf).ToArray();
    }

    private void StartGame()
    {
        // The first frames run any Start method the script has before StartGame is called.
        Frames();
        hangman.StartGame();
        Frames();
    }

    [Fact]
    public void LoadHidesEndScreen()
    {
        Frames();
        Assert.Null(GameObject.Find("End Screen"));
    }

    [Fact]
    public void StartGameFadesToGameAndLaysPhrasesInRowsOf13()
    {
        StartGame();
        Assert.True(Alpha("Menu") <= 0f && Alpha("Game") >= 1f);
        // Only one frame passes between quitting and starting again, so each of the hundred
        // phrases is laid without waiting for fades.
        for (int i = 0; i < 100; i++)
        {
            Assert.Contains(Phrase(), phrases.Select(p => p.ToUpper()));
            hangman.QuitGame();
            Engine.RunFrame();
            hangman.StartGame();
            Engine.RunFrame();
        }
    }

    [Fact]
    public void GuessFillsRightLetterAndHangsWrongOneOnce()
    {
        StartGame();
        char right = Layout()[0];
        Press(right);
        string found = Found();
        Assert.Equal(string.Concat(Layout().Select(c => c == right || c == ' ' ? c : '_')), found);
        Press(Wrong()[0]);
        // The same wrong letter pressed twice and then Space must add it to Letters once and show
        // only the first piece, leaving the found letters unchanged.
        Press(Wrong()[0]);
        Frames(KeyCode.Space);
        Assert.Equal(Wrong()[0].ToString(), Text("Letters"));
        Assert.Equal(new[] { true, false, false, false, false, false, false }, Pieces());
        Assert.Equal(found, Found());
    }

    [Fact]
    public void FindingEveryLetterWins()
    {
        StartGame();
        foreach (char letter in Layout().Replace(" ", "").Distinct())
        {
            Assert.Null(Text("Title"));
            Press(letter);
        }
        Assert.Equal("You Win!", Text("Title"));
        Assert.True(Alpha("End Screen") >= 1f);
    }

    [Fact]
    public void SixWrongLettersLose()
    {
        StartGame();
        foreach (char letter in Wrong().Take(6))
        {
            Assert.Null(Text("Title"));
            Press(letter);
        }
        Assert.Equal("You Lose!", Text("Title"));
        // Six misses are expected to show all seven pieces.
        Assert.All(Pieces(), Assert.True);
    }

    [Fact]
    public void RestartLaysNewPhraseOnCleanGame()
    {
        StartGame();
        Press(Layout()[0]);
        Array.ForEach(Wrong().Take(6).ToArray(), Press);
        // Restart is called from a lost game with one right letter found, so the asserts below
        // check that all of it is cleared.
        hangman.RestartGame();
        Frames();
        Assert.Null(Text("Title"));
        Assert.All(Pieces(), Assert.False);
        Assert.Equal(string.Empty, Text("Letters"));
        Assert.Contains(Phrase(), phrases.Select(p => p.ToUpper()));
        Assert.Equal(string.Concat(Layout().Select(c => c == ' ' ? c : '_')), Found());
        Press(Layout()[0]);
        Assert.Contains(Layout()[0], Found());
    }

    [Fact]
    public void BackToMenuStopsGuessing()
    {
        StartGame();
        hangman.QuitGame();
        Frames();
        Assert.True(Alpha("Menu") >= 1f && Alpha("Game") <= 0f);
        Press(Layout()[0]);
        Assert.DoesNotContain(Layout()[0], Found());
    }

    [Fact]
    public void QuitAllQuitsApplication()
    {
        hangman.QuitAll();
        Assert.True(Application.quitCalled);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DebugLogShowsScriptLinesOnlyWhenSet(bool debugLog)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // Load clears the scene built for the test's own field, so only this instance runs;
            // the finally restores the console even if a call throws.
            Hangman logged = Player.Load(debugLog);
            Frames();
            logged.StartGame();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(debugLog, log.ToString().Contains("Started game"));
        // With the flag off nothing at all may be written, not only the Started game line.
        Assert.Equal(debugLog, log.ToString() != string.Empty);
    }
}
