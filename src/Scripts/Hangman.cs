/*
 * Runs a hangman game as a single Unity component. The menu buttons call StartGame, QuitGame,
 * RestartGame and QuitAll, and they swap the menu and game canvases with timed fades. StartGame
 * clears the last round, then GenerateNewWord picks a phrase and builds letter tiles. After that,
 * one coroutine reads keys until the phrase is solved, six misses are used, or the player quits.
 * The flag inGame and the counters guessesLeft and letters are shared between the buttons and that
 * coroutine, and the coroutine checks them on every pass.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class Hangman : MonoBehaviour
{
    #region Variables
    #region Private variables
    /// <summary>
    /// Wrong guesses still allowed. A miss with N left turns on hangman piece 6 - N, so the six
    /// misses light children 0 to 5 in order.
    /// </summary>
    private int guessesLeft = 6;
    /// <summary>
    /// Letter tiles not yet revealed. It counts tiles, not distinct letters, so a repeated letter
    /// lowers it once per tile.
    /// </summary>
    private int letters;
    private GameObject menu;
    private GameObject game;
    private GameObject lettersForWord;
    private GameObject spaceOBJ;
    private GameObject letterOBJ;
    private GameObject endScreen;
    private Transform hangmanPieces;
    private TextMeshProUGUI guessedLetters;
    private bool inGame = false;
    /// <summary>
    /// Every letter tried this round, right or wrong, so the same key is never taken twice;
    /// guessedLetters shows only the misses.
    /// </summary>
    private string allGuessedLetters = "";
    #endregion

    [SerializeField] private bool debugLog;
    #endregion

    /// <summary>
    /// GameObject.Find returns only active objects, so End Screen must be active when the scene
    /// loads. It is found first and hidden afterwards.
    /// </summary>
    private void Start()
    {
        //Setup game
        menu = GameObject.Find("Menu");
        game = GameObject.Find("Game");
        hangmanPieces = GameObject.Find("Hangman").transform;
        guessedLetters = GameObject.Find("Letters").GetComponent<TextMeshProUGUI>();
        lettersForWord = GameObject.Find("Letter Holder");
        spaceOBJ = GameObject.Find("Space");
        letterOBJ = GameObject.Find("Letter Pos");
        endScreen = GameObject.Find("End Screen");
        endScreen.SetActive(false);
    }

    //Menu stuff
    #region Buttons
    public void StartGame()
    {
        inGame = true;

        // The alpha is reset to 0 so the end screen fades in again from nothing after the next win
        // or loss.
        endScreen.SetActive(false);
        endScreen.GetComponent<CanvasGroup>().alpha = 0;
        StartCoroutine(FadeCanvasGroup(menu.GetComponent<CanvasGroup>(), true));
        // A fade moves alpha by Time.deltaTime each frame and lasts about one second. The 1 second
        // delay therefore lets the menu finish fading out before the game fades in.
        StartCoroutine(FadeCanvasGroup(game.GetComponent<CanvasGroup>(), false, 1f));

        CleanupGame();
        GenerateNewWord();

        if (debugLog)
        {
            Debug.Log("Started game");
        }
    }

    public void QuitGame()
    {
        inGame = false;
        endScreen.GetComponent<CanvasGroup>().alpha = 0;
        endScreen.SetActive(false);
        StartCoroutine(FadeCanvasGroup(game.GetComponent<CanvasGroup>(), true));
        StartCoroutine(FadeCanvasGroup(menu.GetComponent<CanvasGroup>(), false, 1f));

        if (debugLog)
        {
            Debug.Log("Quit game");
        }
    }

    public void RestartGame()
    {
        StartGame();
    }

    public void QuitAll()
    {
        Application.Quit();
    }
    #endregion

    #region Game Management
    /// <summary>
    /// The phrase list holds one entry twice, so that phrase is twice as likely to be picked.
    /// </summary>
    private void GenerateNewWord()
    {
        //Generate word
        string[] words = new string[] { "A Quick Brown Fox", "Foaming At The Mouth", "Elephant in the Room", "Keep Your Eyes Peeled", "Tough It Out", "A Busy Body", "Man of Few Words", "Up In Arms", "High And Dry", "Put a Sock In It", "Swinging For the Fences", "Roll With the Punches", "Happy as a Clam", "On the Same Page", "On the Same Page", "Cry Wolf", "Poke Fun At", "Go Out On a Limb" };
        // Random.Range with int arguments excludes the upper bound, so any index of the array can
        // be chosen.
        string word = words[Random.Range(0, words.Length)];

        // Count non-space characters in the word
        letters = word.Length - (word.Split(' ').Length - 1);

        if (debugLog)
        {
            Debug.Log("New word generated");
        }

        SetupLettersForWord(word);

        // The word is uppercased because tile names and the key letters are uppercase, so Contains
        // and the name test match.
        StartCoroutine(CheckIfLetterIsInWord(word.ToUpper()));
    }

    /// <summary>
    /// Lays out words in rows of 13 slots. A word that does not fit in the rest of a row pads the
    /// row with spaces and is tried again on a fresh row, since index is not advanced. For "Keep
    /// Your Eyes Peeled": Keep leaves 9, a space leaves 8, and Your leaves 4. A space leaves 3, so
    /// Eyes does not fit, and 3 pad spaces start a new row. Eyes then leaves 9, a space leaves 8,
    /// Peeled leaves 2, and a final space leaves 1.
    /// </summary>
    private void SetupLettersForWord(string word)
    {
        string[] words = word.Split(' ');
        int index = 0;
        int maxChars = 13; // Maximum characters that can fit in one line

        while (index < words.Length)
        {
            if (words[index].Length <= maxChars)
            {
                for (int j = 0; j < words[index].Length; j++)
                {
                    GameObject createdLetter = Instantiate(letterOBJ, Vector3.zero, Quaternion.identity, lettersForWord.transform);
                    // The name "Letter X" is what the guess loop matches against to reveal this
                    // tile.
                    createdLetter.name = "Letter " + words[index][j].ToString().ToUpper();
                }
                maxChars -= words[index].Length;
                index++;

                if (maxChars > 0)
                {
                    GameObject createdSpace = Instantiate(spaceOBJ, Vector3.zero, Quaternion.identity, lettersForWord.transform);
                    createdSpace.name = "Space";
                    maxChars--;
                }
            }
            else
            {
                for (int j = 0; j < maxChars; j++)
                {
                    GameObject createdSpace = Instantiate(spaceOBJ, Vector3.zero, Quaternion.identity, lettersForWord.transform);
                    createdSpace.name = "Space";
                }
                maxChars = 13; // Reset for the next line
            }
        }
        if (debugLog)
        {
            Debug.Log("Finished setting up game");
        }
    }

    private void CleanupGame()
    {
        //Destroy any previously generated letters
        for (int i = 0; i < lettersForWord.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop walks the indices.
            Destroy(lettersForWord.transform.GetChild(i).gameObject);
        }

        //Disable the hangman pieces
        for (int i = 0; i < hangmanPieces.childCount; i++)
        {
            hangmanPieces.GetChild(i).gameObject.SetActive(false);
        }

        guessesLeft = 6;
        guessedLetters.text = string.Empty;
        allGuessedLetters = string.Empty;

        if (debugLog)
        {
            Debug.Log("Finished cleaning up game");
        }
    }

    private IEnumerator CheckIfLetterIsInWord(string word)
    {
        string theKeyLetter = string.Empty;
        // Waits until the end of this frame before the first read of input.
        yield return new WaitForEndOfFrame();

        while (inGame && guessesLeft > 0 && letters > 0)
        {
            if (debugLog)
            {
                Debug.Log("Waiting for valid key press...");
            }

            //Wait until we get a valid key input from the player
            do
            {
                // The wait also ends when QuitGame clears inGame, so a quit stops the wait without
                // a key press.
                yield return new WaitUntil(() => Input.anyKeyDown || !inGame);

                if (Input.GetKeyDown(KeyCode.A)) { theKeyLetter = KeyCode.A.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.B)) { theKeyLetter = KeyCode.B.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.C)) { theKeyLetter = KeyCode.C.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.D)) { theKeyLetter = KeyCode.D.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.E)) { theKeyLetter = KeyCode.E.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.F)) { theKeyLetter = KeyCode.F.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.G)) { theKeyLetter = KeyCode.G.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.H)) { theKeyLetter = KeyCode.H.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.I)) { theKeyLetter = KeyCode.I.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.J)) { theKeyLetter = KeyCode.J.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.K)) { theKeyLetter = KeyCode.K.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.L)) { theKeyLetter = KeyCode.L.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.M)) { theKeyLetter = KeyCode.M.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.N)) { theKeyLetter = KeyCode.N.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.O)) { theKeyLetter = KeyCode.O.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.P)) { theKeyLetter = KeyCode.P.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.Q)) { theKeyLetter = KeyCode.Q.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.R)) { theKeyLetter = KeyCode.R.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.S)) { theKeyLetter = KeyCode.S.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.T)) { theKeyLetter = KeyCode.T.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.U)) { theKeyLetter = KeyCode.U.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.V)) { theKeyLetter = KeyCode.V.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.W)) { theKeyLetter = KeyCode.W.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.X)) { theKeyLetter = KeyCode.X.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.Y)) { theKeyLetter = KeyCode.Y.ToString().ToUpper(); }
                if (Input.GetKeyDown(KeyCode.Z)) { theKeyLetter = KeyCode.Z.ToString().ToUpper(); }
                // theKeyLetter keeps the last accepted letter between presses. Since that letter
                // is already in allGuessedLetters, a press of a non-letter or an already used key
                // loops back to wait.
                if (theKeyLetter != string.Empty && theKeyLetter.Length == 1 && !allGuessedLetters.Contains(theKeyLetter))
                {
                    break;
                }
            } while (inGame);

            // On a quit, the loop ends before the stale letter can count as a guess.
            if (!inGame) { break; }

            if (debugLog)
            {
                Debug.Log("The key pressed was : " + theKeyLetter);
            }

            //determine if the letter that was pressed was correct
            if (word.Contains(theKeyLetter))
            {
                //if the letter that was pressed was correct then add the letter to the letter spot and add to the letter counter
                for (int i = 0; i < lettersForWord.transform.childCount; i++)
                {
                    if (lettersForWord.transform.GetChild(i).name == "Letter " + theKeyLetter)
                    {
                        // Child 0 of a tile holds the text that shows the letter. Every tile with
                        // this name is filled, and each fill takes one from letters.
                        lettersForWord.transform.GetChild(i).GetChild(0).GetComponent<TextMeshProUGUI>().text = theKeyLetter;
                        letters -= 1;
                    }
                }
            }
            else
            {
                //if the letter wasn't in the word then take of 1 guess
                hangmanPieces.GetChild(6 - guessesLeft).gameObject.SetActive(true);
                guessedLetters.text += theKeyLetter;
                guessesLeft -= 1;
            }
            allGuessedLetters += theKeyLetter;
        }
        // The round is over. The coroutine falls through to the win or lose choice, and it shows
        // no result if the loop ended by a quit.
        inGame = false;

        if (guessesLeft == 0)
        {
            LoseScreen();
        }
        else if (letters == 0)
        {
            WinScreen();
        }

        // Fades the end screen in at one alpha unit per second.
        while (endScreen.GetComponent<CanvasGroup>().alpha < 1f)
        {
            endScreen.GetComponent<CanvasGroup>().alpha += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    private void LoseScreen()
    {
        endScreen.transform.Find("Title").GetComponent<TextMeshProUGUI>().text = "You Lose!";
        endScreen.SetActive(true);

        //Show the last hangman piece
        hangmanPieces.GetChild(hangmanPieces.childCount - 1).gameObject.SetActive(true);

        if (debugLog)
        {
            Debug.Log("User has lost");
        }
    }

    private void WinScreen()
    {
        endScreen.transform.Find("Title").GetComponent<TextMeshProUGUI>().text = "You Win!";
        endScreen.SetActive(true);

        if (debugLog)
        {
            Debug.Log("User has Won");
        }
    }
    #endregion

    #region Utility Methods
    /// <summary>
    /// Fading out makes the group non-interactive first, so its buttons can't be pressed while it
    /// fades. Fading in makes it interactive only once alpha reaches 1.
    /// </summary>
    private IEnumerator FadeCanvasGroup(CanvasGroup cg, bool fadeOut, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        if (fadeOut)
        {
            cg.interactable = false;
            while (cg.alpha > 0f)
            {
                cg.alpha -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Ends here so that a fade-out never reaches the fade-in code below.
            yield break;
        }

        while (cg.alpha < 1f)
        {
            cg.alpha += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        cg.interactable = true;
    }
    #endregion
}
