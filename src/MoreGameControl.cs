/*
 * Runs a two-page "more games" panel. ShowRightGroup and ShowLeftGroup slide content between
 * startPos and endPos over 0.7 s and swap the page dot sprite (index 0 for left, 1 for right).
 * Each acts only when the page actually changes. Image slots are filled by index from outside, and
 * ShowMoreGame opens the link of entry n in xmlldr.moreGames1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGameControl : MonoBehaviour {

    public XMLLoader xmlldr;
    public GameObject content;
    public GameObject startPos;
    public GameObject endPos;
    public Scrollbar myScrollBar;
    public GameObject dot;
    public Image[] bigImgs;
    public Image[] smallImgs;
    public GameObject[] loadObjs;
    public bool isRightGroupVisible;
    public Sprite[] dotSprs;
    Vector3 contentStartPos;

    // Use this for initialization
    void Start()
    {
        dot.SetSprite(dotSprs[0], 100);
    }

    void InitMyScrollBar()
    {
            myScrollBar.value = 0f;
    }//init Myscroll Bar

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowRightGroup()
    {
        // The guard makes repeated taps on the page already shown do nothing: no sound and no
        // second slide.
        if (!isRightGroupVisible)
        {
            SettingsManager.Instance.BtnClickSnd();
            isRightGroupVisible = true;
            dot.SetSprite(dotSprs[1], 100);
            content.moveTo(startPos, endPos, 0.7f);
        }
    }//show right group

    public void ShowLeftGroup()
    {
        if (isRightGroupVisible)
        {
            SettingsManager.Instance.BtnClickSnd();
            isRightGroupVisible = false;
            dot.SetSprite(dotSprs[0], 100);
            content.moveTo(endPos, startPos, 0.7f);
        }
    }//show left group

    //=================Load big images=================

    public void LoadBigSpr(int id, Sprite spr)
    {
        bigImgs[id].sprite = spr;
    }

    //=================Load small images=================
    public void LoadSmallSpr(int id, Sprite spr)
    {
        // Ids beyond the small-image slots are ignored. Filling a slot also hides the loading
        // object at the same index, so loadObjs needs at least as many entries as smallImgs.
        if (id < smallImgs.Length)
        { 
           smallImgs[id].sprite = spr;
           loadObjs[id].SetActive(false);
        }
    }

    //=================Show More Game=================
    public void ShowMoreGame(int n)
    {
        Application.OpenURL(xmlldr.moreGames1[n].link);
    }//show More Game

    void OnEnable()
    {

    }//on enable
}//class
