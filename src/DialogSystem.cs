/*
 * Plays numbered dialog lines from a text file in a UI text box. The box fades in, letters appear
 * one at a time, and Space turns pages or closes the line. Init loads every line into a dictionary
 * and binds the UI elements, Start picks a line, and Update drives the fade, the typing and the
 * input each frame. A closed line is removed from the dictionary, so it plays once and
 * isAlreadyFinished then reports it done. All state is static and shared, and Init must run before
 * any other call.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;
using UnityEngine.UI;

public static class DialogSystem
{
    /// <summary>
    /// Text of each line, keyed by the number before its first slash; an entry is removed once it
    /// is played or replaced.
    /// </summary>
    private static Dictionary<int, string> sentences;
    /// <summary>
    /// Key of the line now playing, or -1 when no line is active.
    /// </summary>
    private static int indexSentenceStarted;
    private static float timeBetweenLettersMax;
    /// <summary>
    /// Counted down by frame time and refilled from timeBetweenLettersMax each time it drops below
    /// zero.
    /// </summary>
    private static float timeBetweenLetters;
    private static TMP_Text UIText;
    private static TMP_Text UINameText;
    private static Image UITextBG;
    private static Image UINameBG;

    /// <summary>
    /// Lerp factor for fades, grown by frame time and reset to 0 when a fade ends.
    /// </summary>
    private static float alphaTimer;
    /// <summary>
    /// When true, Update fades the UI out instead of running the dialog.
    /// </summary>
    private static bool disableAlpha;

    /// <summary>
    /// Set when the player closes the last page of a line, and cleared again by Start.
    /// </summary>
    public static bool currentDialogIsFinished;

    /// <summary>
    /// To call before all functions of the Dialog System
    /// </summary>
    /// <param name="_UIText">Text basic</param>
    /// <param name="_UITextBG">Background of basic text</param>
    /// <param name="_UINameText">Name of speaker</param>
    /// <param name="_UINameBG">Background of the name text</param>
    /// <param name="_timeBetweenLetters">Time between two letters</param>
    public static void Init(TMP_Text _UIText, TMP_Text _UINameText, Image _UITextBG, Image _UINameBG, float _timeBetweenLetters)
    {
        sentences = new Dictionary<int, string>();
        indexSentenceStarted = -1;

        timeBetweenLettersMax = _timeBetweenLetters;
        timeBetweenLetters = timeBetweenLettersMax;

        UIText = _UIText;
        UITextBG = _UITextBG;
        UINameBG = _UINameBG;
        UINameText = _UINameText;

        // The UI starts fully transparent, so the first active Update fades it in.
        UIText.alpha = 0;
        UINameText.alpha = 0;

        UITextBG.color = new Color(UITextBG.color.r, UITextBG.color.g, UITextBG.color.b, 0);
        UINameBG.color = new Color(UINameBG.color.r, UINameBG.color.g, UINameBG.color.b, 0);

        alphaTimer = 0;
        disableAlpha = false;
        currentDialogIsFinished = false;

        using (StreamReader sr = new StreamReader(Application.streamingAssetsPath + "/Dialogs.txt"))
        {
            while (!sr.EndOfStream)
            {
                string sentence = sr.ReadLine();
                // Each line reads number/text: for "12/Hello" the separator index is 3, the key is
                // 12 and the text is "Hello". A line without a slash makes Substring throw, a
                // non-numeric prefix makes int.Parse throw, and a repeated key makes Add throw.
                int indexOfSeparator = sentence.IndexOf("/") + 1;
                int indexSentence = int.Parse(sentence.Substring(0, indexOfSeparator - 1));
                sentence = sentence.Substring(indexOfSeparator);
                sentences.Add(indexSentence, sentence);
            }
        }
    }

    public static void Start(int _indexSentence)
    {
        // A line that is still running is dropped as if it had been played.
        if(indexSentenceStarted != -1)
        {
            RemoveCurrentSentence();
        }

        indexSentenceStarted = _indexSentence;
        ResetText();
        currentDialogIsFinished = false;

        // This is also true for a key that was never in the file.
        if (isAlreadyFinished(indexSentenceStarted))
        {
            Debug.Log("Erreur, tu veux lancer un dialogue qui a déjà été lancé");
            return;
        }
        disableAlpha = false;
        // ResetText has already zeroed maxVisibleCharacters, so nothing shows until Update reveals
        // letters.
        UIText.SetText(sentences[indexSentenceStarted], true);
    }

    public static void Update()
    {
        if (!disableAlpha)
        {
            // Letters only advance after SetAlpha reports that the fade-in is complete.
            if (SetAlpha(1f))
            {
                if (indexSentenceStarted != -1)
                {
                    //Letters appear one by one
                    timeBetweenLetters -= Time.deltaTime;
                    // One letter, with one click sound, is shown for each elapsed
                    // timeBetweenLettersMax.
                    if (timeBetweenLetters < 0)
                    {
                        timeBetweenLetters = timeBetweenLettersMax;
                        if (!isPageFinished())
                        {
                            UIText.maxVisibleCharacters += 1;
                            SoundsManager.Play(SoundsName.DialogCharacter_UI);
                        }
                    }

                    //Next sentence or close dialog if player press Space
                    if (Input.GetKeyDown(KeyCode.Space))
                    {
                        bool iPageIsFinished = isPageFinished();
                        bool iHasOtherPage = hasOtherPage();
                        bool iShouldCloseDialog = iPageIsFinished && !iHasOtherPage;

                        // pageToDisplay counts from 1, hence the -1 below. Skipping sets the count
                        // to the page's last character index, one below isPageFinished's
                        // threshold, so the next letter tick completes the page.
                        if (iPageIsFinished && iHasOtherPage)
                        {
                            UIText.pageToDisplay++;
                        }
                        else
                        {
                            UIText.maxVisibleCharacters = UIText.textInfo.pageInfo[UIText.pageToDisplay - 1].lastCharacterIndex;
                        }

                        // RemoveCurrentSentence sets disableAlpha, so the following Updates fade
                        // the UI out.
                        if (iShouldCloseDialog)
                        {
                            currentDialogIsFinished = true;
                            RemoveCurrentSentence();
                        }
                    }
                }
            }
        }
        else
        {
            SetAlpha(0);
        }
    }

    public static bool isPageFinished()
    {
        // Counts run across all pages: if the page's last index is 9, the page is finished once 10
        // characters show.
        return UIText.maxVisibleCharacters > UIText.textInfo.pageInfo[UIText.pageToDisplay - 1].lastCharacterIndex;
    }

    /// <summary>
    /// Test if there is a page after the current one
    /// </summary>
    private static bool hasOtherPage()
    {
        // For example, page 2 of 2 has no following page.
        return UIText.pageToDisplay < UIText.textInfo.pageCount;
    }

    /// <summary>
    /// Reset text object and all variables used to play sentences
    /// </summary>
    private static void ResetText()
    {
        UIText.text = string.Empty;
        UIText.maxVisibleCharacters = 0;
        UIText.pageToDisplay = 1;
    }

    /// <summary>
    /// Reset and remove the playing sentence
    /// </summary>
    private static void RemoveCurrentSentence()
    {
        sentences.Remove(indexSentenceStarted);
        indexSentenceStarted = -1;
        ResetText();
        disableAlpha = true;
    }

    public static bool isAlreadyFinished(int _indexSentence)
    {
        return !sentences.ContainsKey(_indexSentence);
    }

    /// <summary>
    /// Change alpha of all UI elements
    /// </summary>
    /// <param name="_alpha">0f to 1f</param>
    /// <returns>TRUE if alpha is aimed_alpha</returns>
    private static bool SetAlpha(float _alpha)
    {
        // && binds tighter than ||: the first group fades in while the text and both backgrounds
        // are below the target, and the second fades out while all three are above it. The name
        // text is not tested. Mathf.Lerp clamps its factor, so once alphaTimer reaches 1 every
        // value lands on the target, and the next call returns true and resets the timer.
        if (_alpha > 0 && UIText.alpha < _alpha && UITextBG.color.a < _alpha && UINameBG.color.a < _alpha || _alpha < 1 && _alpha < UIText.alpha && _alpha < UITextBG.color.a && _alpha < UINameBG.color.a)
        {
            UIText.alpha = Mathf.Lerp(UIText.alpha, _alpha, alphaTimer);
            UINameText.alpha = Mathf.Lerp(UINameText.alpha, _alpha, alphaTimer);
            UITextBG.color = Color.Lerp(UITextBG.color, new Color(UITextBG.color.r, UITextBG.color.g, UITextBG.color.b, _alpha), alphaTimer);
            UINameBG.color = Color.Lerp(UINameBG.color, new Color(UINameBG.color.r, UINameBG.color.g, UINameBG.color.b, _alpha), alphaTimer);

            alphaTimer += Time.deltaTime;
            return false;
        }
        else
        {
            alphaTimer = 0f;
            return true;
        }
    }
}
