using UnityEngine;

/// <summary>
/// The word whose letters are collected during a run, on the object named "word". Letter tiles
/// ask it for a letter still to collect; a collected letter lights up in the word, and a finished
/// word plays the word sounds, pays a coin through Logic.WordCollected and makes way for the next
/// word.
/// </summary>
public class Word : MonoBehaviour
{
    public string[] words = { "LIGHT" };

    /// <summary>
    /// One slot per letter of the word shown; unused slots are left empty.
    /// </summary>
    public TextMesh[] letters;
    public float passiveAlpha = 0.3f;

    private int wordIndex = -1;
    private string currentWord = "";
    private bool[] collected = new bool[0];
    private int handed = -1;

    void Start()
    {
        NextWord();
    }

    /// <summary>
    /// A letter of the word not collected yet, taking them in turn so that tiles placed together
    /// show different letters; ' ' when there is none.
    /// </summary>
    public char GetPassiveLetter()
    {
        for (int n = 0; n < currentWord.Length; n++)
        {
            handed = (handed + 1) % currentWord.Length;
            if (!collected[handed])
            {
                return currentWord[handed];
            }
        }
        return ' ';
    }

    public void CollectedLetter(char letter)
    {
        for (int i = 0; i < currentWord.Length; i++)
        {
            if (!collected[i] && currentWord[i] == letter)
            {
                collected[i] = true;
                ShowLetter(i);
                break;
            }
        }

        for (int i = 0; i < currentWord.Length; i++)
        {
            if (!collected[i])
            {
                return;
            }
        }

        SoundManager.main.PlayWord();
        SoundManager.main.PlayWordCompleted();
        Logic.main.WordCollected();
        NextWord();
    }

    private void NextWord()
    {
        wordIndex = (wordIndex + 1) % words.Length;
        currentWord = words[wordIndex];
        collected = new bool[currentWord.Length];
        handed = -1;

        for (int i = 0; i < letters.Length; i++)
        {
            letters[i].text = i < currentWord.Length ? currentWord[i].ToString() : "";
            ShowLetter(i);
        }
    }

    private void ShowLetter(int i)
    {
        if (i < letters.Length)
        {
            bool on = i < collected.Length && collected[i];
            letters[i].color = new Color(1, 1, 1, on ? 1f : passiveAlpha);
        }
    }
}
