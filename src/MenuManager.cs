/*
 * Runs a menu of level buttons. Lock overlays are shown or hidden from a level string saved in
 * PlayerPrefs, and button dragging is turned on or off to match. When isAnimationOn is set, each
 * button can bob up and down on a sine wave. A chosen level scene loads after a 0.3 second delay.
 * A second set of objects swaps between two sprite variants and switches the parameterless
 * LoadLevel between Level1 and Level3. A saved levelFin value decides whether the switch button
 * appears at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public LoadSceneControl loadSceneCtrl;
    public string levelStr;
    public bool isAnimationOn;
    public bool isAnimationRandomMode;
    public bool[] isLockOpened;
    public string[] levelNames;
    public GameObject[] btns,locks;
    public GameObject[] spriteChangObjs;
    public GameObject[] spriteChangObjBtns;
    public Sprite[] spriteChangObjSprs;
    public Sprite[] spriteChangObj1Sprs;

    string curLevel="Level1";
    float[] posY,randRanges,randSpeeds;
    bool[] isReached;

    void Start()
    {
        if(isAnimationOn)
        {
            // Per-button animation state is sized to btns and filled by StartLoopAnim.
            isReached = new bool[btns.Length];
            posY = new float[btns.Length];
            randRanges = new float[btns.Length];
            randSpeeds = new float[btns.Length];
            StartCoroutine(StartLoopAnim());
        }
        LockControl();
        CheckObjBtns();
    }
    void LockControl()
    {
        if(locks.Length>0)
        {
            // The default string has four characters. The loop indexes isLockOpened and btns by
            // lock index, so both need at least locks.Length entries.
            levelStr= PlayerPrefs.GetString("level","1000");
            isLockOpened = new bool[levelStr.Length];
            isLockOpened = isLockOpened.CheckLevels(levelStr);
            for(int i=0;i<locks.Length;i++)
            {
                if(isLockOpened[i])
                {
                    locks[i].SetActive(false);
                    btns[i].EnableDrag(true);
                }
                else
                {
                    print(isLockOpened[i]);
                    locks[i].SetActive(true);
                    btns[i].EnableDrag(false);
                }
            }
        }
    }
    IEnumerator StartLoopAnim()
    {
        for(int i=0;i<btns.Length;i++)
        {
             if(isAnimationRandomMode)
             {
                 // Random.Range with int bounds excludes the upper bound, so r is 0 or 1 and each
                 // button moves in direction -1 or 1.
                 int r = Random.Range(0,2);
                 if(r==0)
                 {
                    randSpeeds[i] = -1f;
                 }
                 else
                 {
                     randSpeeds[i] = 1f;
                 }
             }
             else
             {
             // Without random mode, directions alternate: even buttons get -1 and odd buttons get
             // +1.
             if(i%2==0)
             {
                 randSpeeds[i] = -1f;
             }
             else
             {
                 randSpeeds[i] = 1f;
             }
             }
             randRanges[i] = Random.Range(0.2f,0.25f);
             posY[i] = btns[i].GetPosition().y;
             isReached[i]=true;
             // Waiting one frame per button staggers the setup. Update moves a button only after
             // isReached marks its base height as recorded.
             yield return new WaitForSeconds(0);
        }
    }
    void Update()
    {
        if(isAnimationOn)
        {
        for(int i=0;i<btns.Length;i++)
        {
            if(isReached[i])
            {
            // y is the base height plus range times sin(speed times time). With range 0.2, speed
            // -1 and time 1.57 s, sin is -1 and y is the base minus 0.2.
            btns[i].SetPosition(btns[i].GetPosition().x,posY[i]+randRanges[i]*Mathf.Sin(randSpeeds[i]*Time.time),btns[i].GetPosition().z);
            }
        }
        }
    }
 
    public void LoadLevel(int n)
    {
        if(isAnimationOn)
        {
        // Freezes the pressed button so it stops bobbing during the delay before Load.
        isReached[n]=false;
        }
        SettingsManager.Instance.BtnClickSnd();
        StartCoroutine(Load(n));
    }
    public void LoadLevel()
    {
        loadSceneCtrl.LoadScene(curLevel);
    }
    IEnumerator Load(int n)
    {
        yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene(levelNames[n]);
    }
    void CheckObjBtns()
    {
        if(spriteChangObjBtns.Length>0)
        {
            // Only the value "1" shows the second button; in every case the first button is
            // hidden.
            string str = PlayerPrefs.GetString("levelFin","0");
            if(str == "1")
            {
                spriteChangObjBtns[0].SetActive(false);
                spriteChangObjBtns[1].SetActive(true);
            }
            else
            {
                spriteChangObjBtns[0].SetActive(false);
                spriteChangObjBtns[1].SetActive(false);
            }
        }
    }
    public void ChangeSpr(int n)
    {
        SettingsManager.Instance.BtnClickSnd();
        
        for(int i=0;i<spriteChangObjs.Length;i++)
        {
             // Object 0 takes its frame from spriteChangObjSprs and object 1 from
             // spriteChangObj1Sprs, both at index n.
             Sprite[] sprs = null;
            if(i==0)
            {
                sprs = spriteChangObjSprs;
            }
            else if(i==1)
            {
                sprs = spriteChangObj1Sprs;
            }
            spriteChangObjs[i].SetSprite(sprs[n],100);
        }

        // Hides the pressed button and shows the other one. An n of 0 picks Level1 and offers
        // button 1; any other n picks Level3 and offers button 0.
        spriteChangObjBtns[n].SetActive(false);

        if(n==0)
        {
            curLevel="Level1";
            spriteChangObjBtns[1].SetActive(true);
        }
        else
        {
            curLevel="Level3";
            spriteChangObjBtns[0].SetActive(true);
        }
    } 
}
