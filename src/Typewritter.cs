/*
 * Reveals Dialogues[InfoStep] word by word on InfoTxt at wordsPerSecond, repeating a typing sound
 * while it runs. Update turns elapsed time into a word count, and GetWords cuts the text to that
 * many words. When the count passes the last word, GetWords stops the sound and checkDailogueEnd
 * advances InfoStep. It then shows continueBtn, or NextBtn after the final line.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Typewritter : MonoBehaviour
{
    SettingsManager settingsMngr;
    public string levelName;
    public Popupchange pop;

    string textShownOnScreen;
    string fullText;

    public Text InfoTxt;
    public string[] Dialogues;

    public int TypeSoundIndex;
    public LipControl lipCtrl;
    public GameObject continueBtn;
    public GameObject NextBtn;

    public float wordsPerSecond = 2.0f;

    public bool StartOnPlay = true;

    public bool isPaused;
    public bool EnableSound;
    public bool isConversation;

    private float timeElapsed;
    private bool istyping = false;
    private int InfoStep;

    public UnityEvent onPaused;

    void Start()
    {
        // Requires an object named SettingPanel carrying a SettingsManager; otherwise this throws.
        settingsMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();

        if (StartOnPlay)
        {
            StartTyping();
        }
    }//Start

    public void StartTyping()
    {
        if (isConversation)
        {
            pop.checkCharacter();
        }

        if (continueBtn.activeSelf)
        {
            continueBtn.SetActive(false);
            settingsMngr.BtnClickSnd();
        }

        if (lipCtrl != null)
        { 
            lipCtrl.StartAnim();
        }

        fullText = string.Empty;
        textShownOnScreen = string.Empty;
        fullText = Dialogues[InfoStep];
        istyping = true;
        timeElapsed = 0;
        // The repeat interval is ten times the delta of the frame that called StartTyping, for
        // example 0.167 s at 60 fps.
        InvokeRepeating("typeSound", 0.0f, Time.deltaTime * 10.0f);
    }//start typing

    void Update()
    {
        if (istyping)
        {
            timeElapsed += Time.deltaTime;
            textShownOnScreen = GetWords(fullText, Mathf.FloorToInt(timeElapsed * wordsPerSecond));
            InfoTxt.text = textShownOnScreen;
        }
    }//Update

    void typeSound()
    {
        if (EnableSound)
        {
            settingsMngr.PlayAtOnce(TypeSoundIndex);
        }
    }//type sound

    string GetWords(string text, int wordCount)
    {
        // k counts down at each space. For example, "a b c d" with wordCount 3 reaches 0 at the
        // third space and returns "a b c", while wordCount 0 returns an empty string. The last
        // word has no trailing space, so it appears only when wordCount exceeds the space count,
        // which also ends the line.
        int k = wordCount;

        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == ' ')
            {
                k--;
            }
            if (k <= 0)
            {
                return text.Substring(0, i);
            }
        }//text

        CancelInvoke("typeSound");
        checkDailogueEnd();

        return text;
    }//string

    void checkDailogueEnd()
    {
        InfoStep++;
        istyping = false;
        if (lipCtrl != null)
        { 
            lipCtrl.StopAnimation();
        }//if
        // StartTyping reads Dialogues[InfoStep], so calling it after the last line throws.
        if (InfoStep >= Dialogues.Length)
        {
            NextBtn.SetActive(true);
        }//if
        else
        {
            continueBtn.SetActive(true);
        }//else
    }//DialogueEnd

}//class
