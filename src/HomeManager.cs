/*
 * Drives the home or menu screen: intro animations, level locks and completion rewards read from
 * PlayerPrefs, and scene loading. Start asks AdMobManager for a banner ad, hides the moving
 * objects and runs StartMoveObjsMove. That coroutine brings the objects in one by one, shows the
 * terms panel once, starts random particle bursts and then calls LockControl; without moving
 * objects, LockControl runs at once. LoadScene saves the chosen grade under "Grade" for the next
 * scene, and ResetAndLoadMenu erases all saved progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class HomeManager : MonoBehaviour {
    
    public LoadSceneControl loadSceneCtrl;

    public GameObject Title;
    public GameObject particleP;
    public GameObject termsPanel;
    public GameObject termsPanelStartPos;
    
    public string nextSceneName;

    public string levelStr;
    public string levelFinishStr;

    public bool isTitleAnim;
    public bool isMenu;
    
    public GameObject[] moveObjs;
    public GameObject[] startPoses;
    public GameObject[] btns;
    public GameObject[] locks;
    public GameObject[] showGroup0;
    public GameObject[] showGroup1;
    public GameObject[] showGroup2;
    public GameObject[] showGroup3;

    public ParticleSystem[] rewParticles;

    public float[] nextMoveObjDelayies;
    public float[] animTimes;

    public bool[] isLockOpened;
    public bool[] isLevelComplete;

    float posY;
    /// <summary>
    /// Resting y of each moving object, recorded by EnableFloating when its entry move ends and
    /// used as the bob centre in Update.
    /// </summary>
    float[] floatYs;
    int curUnlockCount;
    int prevUnlockCount = 1;

    bool[] isfloatAnim;

    public ParticleSystem[] particles;

    GameObject[] tempAry;

    SettingsManager settingMngr;
    void Start()
    {
        AdMobManager.Instance.ShowBannerAd();

        if (isTitleAnim)
        {
            if (Title != null) {
                Title.SetScale(0.0f);
                posY = Title.GetPosition().y;
            }
            // The title starts at scale 0 and pops up 0.3 seconds later in AnimateIntro.
            Invoke("AnimateIntro", 0.3f);
        }

        if (moveObjs.Length > 0)
        {
            floatYs = new float[moveObjs.Length];
            isfloatAnim = new bool[moveObjs.Length];

            for (int n = 0; n < moveObjs.Length; n++)
            {
                moveObjs[n].SetActive(false);
            }

            if (termsPanel != null)
                termsPanel.SetActive(false);

            StartCoroutine(StartMoveObjsMove());
        }
        else
            LockControl();

        if (particleP != null)
        {
            // One ParticleSystem is taken from each child of particleP, in child order.
            particles = new ParticleSystem[particleP.Length()];
            for (int n = 0; n < particles.Length; n++)
            {
                particles[n] = particleP.transform.GetChild(n).GetComponent<ParticleSystem>();
            }
        }        
    }

    IEnumerator StartMoveObjsMove() {
        for (int n = 0; n < moveObjs.Length; n++)
        {
            moveObjs[n].SetActive(true);
            // Each object moves to startPoses[n] with an overshooting ease on the home screen or a
            // circular ease in the menu, and EnableFloating is called back with n. startPoses,
            // animTimes and nextMoveObjDelayies each need an entry for every moving object.
            if (!isMenu)
                moveObjs[n].moveToEffectHome(moveObjs[n], startPoses[n], iTween.EaseType.easeOutBack, animTimes[n], gameObject, "EnableFloating", n);
            else
                moveObjs[n].moveToEffectHome(moveObjs[n], startPoses[n], iTween.EaseType.easeOutCirc, animTimes[n], gameObject, "EnableFloating", n);
            yield return new WaitForSeconds(nextMoveObjDelayies[n]);
        }

        // "Term" stays 0 until the panel is first shown, so the terms panel slides in only once,
        // or again after ResetAndLoadMenu clears it.
        if (termsPanel != null && PlayerPrefs.GetInt("Term", 0) == 0)
        {
            PlayerPrefs.SetInt("Term", 1);
            termsPanel.moveFromEffect(termsPanelStartPos, iTween.EaseType.easeOutCirc, 0.4f);
        }

         if (particles.Length > 0)
            InvokeRepeating("ParticleControl", 0.2f , 0.2f);
        LockControl();       
    }

    /// <summary>
    /// Called with the object's index when its entry move finishes.
    /// </summary>
    void EnableFloating(int n) {

        floatYs[n] = moveObjs[n].GetPosition().y;

        if (!isMenu)
        {
            if (n == 99)
            {                
                isfloatAnim[n] = false;
            }
        }
    }

    void ParticleControl() {
        particles[UnityEngine.Random.Range(0, particles.Length)].Play();
    }

    void LockControl()
    {
        if (locks.Length > 0)
        {
            // Each character of the saved string becomes one lock flag through CheckLevels, with
            // "1000" used when nothing is saved. The string needs at least as many characters as
            // there are locks.
            levelStr = PlayerPrefs.GetString("level", "1000");
            isLockOpened = new bool[levelStr.Length];
            isLockOpened = isLockOpened.CheckLevels(levelStr);
            for (int n = 0; n < locks.Length; n++)
            {
                if (isLockOpened[n])
                {
                    locks[n].SetActive(false);
                    btns[n].EnableDrag(true);

                    curUnlockCount++;

                    // Unlocked levels play their reward particle and sound every time LockControl
                    // runs, not only when they are first unlocked.
                    if (rewParticles.Length > 0)
                    {                        
                        rewParticles[n].Play();
                        SettingsManager.Instance.RevealSnd();
                    }
                }
                else
                {                    
                    locks[n].SetActive(true);
                    btns[n].EnableDrag(false);
                }
            }

            if (showGroup0.Length > 0)
            {
                // Completion flags come from "levelFin" (default "0000") in the same way. A
                // completed level n from 0 to 3 activates showGroup n.
                levelFinishStr = PlayerPrefs.GetString("levelFin", "0000");
                isLevelComplete = new bool[levelFinishStr.Length];
                isLevelComplete = isLevelComplete.CheckLevels(levelFinishStr);
                for (int n = 0; n < locks.Length; n++)
                {
                    if (isLevelComplete[n])
                    {
                        if (n == 0)
                            tempAry = showGroup0;
                        else if (n == 1)
                            tempAry = showGroup1;
                        else if (n == 2)
                            tempAry = showGroup2;
                        else if (n == 3)
                            tempAry = showGroup3;

                        tempAry.Active(true);
                    }
                }
            }
        }
    }

    void AnimateIntro() {
        if (Title != null)
            Title.popUp(0.0f, 1.0f, 1.5f);
    }

    /// <summary>
    /// The title bobs 0.5 units around posY at 2 radians per second. Each moving object bobs the
    /// same way around its floatYs entry, but only while its isfloatAnim flag is set.
    /// </summary>
    void Update() {

        if (isTitleAnim)
        {
            if (Title != null)
                Title.SetPosition(Title.GetPosition().x, posY + 0.5f * Mathf.Sin(2 * Time.time), Title.GetPosition().z);
        }

        for (int n = 0; n < moveObjs.Length; n++)
        {
            if (isfloatAnim.Length > 0) {
                if (isfloatAnim[n])
                {
                    moveObjs[n].SetPosition(moveObjs[n].GetPosition().x, floatYs[n] + 0.5f * Mathf.Sin(2 * Time.time), moveObjs[n].GetPosition().z);
                }
            }
        }
    }

    public void LoadScene(int n) {

        // GradeControl and EyeBlinkControl read this value back in the next scene.
        PlayerPrefs.SetInt("Grade", n);
        loadSceneCtrl.LoadScene(nextSceneName);
    }

    public void ResetAndLoadMenu() {
        // To Reset
        PlayerPrefs.DeleteAll();
        loadSceneCtrl.LoadScene("Menu");
    }

    public void LearnMore() {
        // Hands a fixed web address to Application.OpenURL, which opens it outside the app.
        Application.OpenURL("http://www.studio.example/privacy-mobile.html");
    }
        
}
