/*
 * Runs a two-phase activity: items are dragged onto matching targets, then cleaning tools are used
 * one at a time in a set order. Start names each drag object "DragObjects-group-index" from the
 * group counts in dragItemsSeperator and names each target by its index, so a drop is checked by
 * comparing the group with the target name. When every item is placed, checkDragItemEnd can start
 * the cleaning phase, where each digit of cleaningOrder enables one tool. BeginClean, onDrag and
 * EndClean then fade or fill overlay alphas and a progress bar until ProgressEndCheck moves on to
 * the next tool. GetDate separately turns three clock hands once a second.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CleaningManager : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// Cleaning tools; startCleaningProcess renames each to its index so BeginClean can parse the
    /// tool id, which also indexes CleanHit, CleanParticle, CleanPopup, rub and cleanIconBtn.
    /// </summary>
    public GameObject[] CleanObjects;
    /// <summary>
    /// One hit point per tool, measured against the overlays in onDrag; a null entry makes the
    /// dragged tool itself the hit point.
    /// </summary>
    public GameObject[] CleanHit;
    public GameObject[] DragObjects;
    /// <summary>
    /// Drop targets, renamed to their index in Start; a dropped item matches only the target whose
    /// index equals its group number.
    /// </summary>
    public GameObject[] DragHit;
    /// <summary>
    /// Indexed by the overall drag index (the last part of a drag object name), not by group.
    /// </summary>
    public GameObject[] DragEndObjs;
    public GameObject[] Arrows;
    public GameObject[] CleanPopup;
    public GameObject[] cleanIconBtn;
    public GameObject[] drops;
    /// <summary>
    /// dust1 is worked by tool 0, sprayWater by tools 1 and 2, dirtyMud by tool 2 at the same
    /// indices as sprayWater, floorWater by tool 3, and dummy by tools 6, 8 and 9.
    /// </summary>
    public GameObject[] dust1;
    public GameObject[] dirtyMud;
    public GameObject[] sprayWater;
    public GameObject[] floorWater;
    public GameObject[] dummy;
    public GameObject loader;
    public GameObject bar;
    public GameObject handArrow;
    public GameObject dragItemPopup;
    public GameObject cleanObjPanel;
    public GameObject eye;

    public GameObject curObj;
    public GameObject curarrow;
    public GameObject curCleanHit;

    public GameObject secondStick;
    public GameObject HourStick;
    public GameObject MinuteStick;

    public GameObject popup;

    /// <summary>
    /// One item count per DragHit target, parsed as integers in Start; it needs at least
    /// DragHit.Length entries.
    /// </summary>
    public string[] dragItemsSeperator;

    /// <summary>
    /// Tool 0 only acts while this is 0, and ProgressEndCheck increments it when tool 0 finishes,
    /// so later drags of tool 0 do nothing.
    /// </summary>
    public int showerMode;
    public int soundStartIndex;

    public float dist;

    public float DragHitValue = 1;
    public float CleanHitValue = 2;

    public ParticleSystem StarParticle;
    public ParticleSystem[] CleanParticle;

    public float fadeSpeed = 0.005f;

    public bool isDragObjAtStart = true;
    public bool isSelfStart = true;
    /// <summary>
    /// One flag per tool; onDrag only makes progress while the current tool's flag is true,
    /// EnableObj sets it and ProgressEndCheck clears it.
    /// </summary>
    public bool[] rub;
    public bool proceedToClean = true;
    public bool isEyeMode;
    public bool isPopupAvailable;
    public bool TestingMode;
    public bool isIconClean;


    public Text dragCountText;

    public UnityEvent onCompleteDragItem;
    public UnityEvent onCompleteCleaning;

    public string cleaningOrder;
    #endregion


    #region Private Variables
    /// <summary>
    /// Position at the start of the current drag, restored when the drag ends so items and tools
    /// snap back.
    /// </summary>
    Vector3 Pos;
    int curID;
    int curItem;
    int dragCount;

    /// <summary>
    /// Group number and overall index parsed from the dragged item's name in beginDragItems.
    /// </summary>
    int curDragID;
    /// <summary>
    /// Position in cleaningOrder of the next tool to enable; it advances after each enable.
    /// </summary>
    int curBtn;
    int curEndID;
    int[] tempArr;
    int[] tempArr2;
    /// <summary>
    /// Walking group index and the sum of the sizes of all earlier groups, used only while naming
    /// drag objects in Start.
    /// </summary>
    int curStep;
    int prevStep;

    float[] time;
    float scaleVal;
    int mins;
    int secs;
    int hours;

    bool isActive;

    SettingsManager settingMngr;
    #endregion




    void Start()
    {

        // GameObject.Find returns null when no active object has this name, and the GetComponent
        // call then throws.
        settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        // Runs GetDate at once and then every second.
        InvokeRepeating("GetDate", 0, 1f);
        for (int i = 0; i < DragObjects.Length; i++)
        {
            checkCanvasGroup(DragObjects[i]);
            DragObjects[i].EnableDrag(false);
        }


        if (cleanObjPanel != null)
        {
            cleanObjPanel.SetActive(false);
        }
        else
        {
            ErrorThrow("Cleaning Object Panel not set");
        }

        for (int i = 0; i < CleanObjects.Length; i++)
        {
            checkCanvasGroup(CleanObjects[i]);
            CleanObjects[i].EnableDrag(false);
            CleanObjects[i].SetActive(false);
        }


        for (int i = 0; i < DragEndObjs.Length; i++)
        {
            DragEndObjs[i].SetActive(false);
        }

        for (int i = 0; i < CleanPopup.Length; i++)
        {
            CleanPopup[i].SetActive(false);
        }

        tempArr = new int[DragHit.Length];
        for (int j = 0; j < tempArr.Length; j++)
        {
            tempArr[j] = int.Parse(dragItemsSeperator[j]);
        }

        // Items are split into consecutive groups by the counts in tempArr. With counts {2,3}: j=0
        // and 1 fall under 2+0 and stay in group 0. At j=2 the check 2<2 fails, so curStep becomes
        // 1. Then j=3 and 4 pass 3<3+2 and 4<3+2 and stay in group 1.
        for (int j = 0; j < DragObjects.Length; j++)
        {


            if (curStep - 1 >= 0)
            {
                prevStep = 0;
                for (int y = 0; y < curStep; y++)
                {
                    prevStep += tempArr[y];
                }
            }
            if (j < tempArr[curStep] + prevStep)
            {
                DragObjects[j].name = "DragObjects-" + curStep + "-" + (j);
            }
            else
            {
                // A group with a count of 0 is skipped.
                do curStep++; while (tempArr[curStep] == 0);
                DragObjects[j].name = "DragObjects-" + curStep + "-" + (j);
            }
        }

        for (int i = 0; i < DragHit.Length; i++)
        {
            DragHit[i].name = i.ToString();
        }



        // When isSelfStart is false, InitGame is left to another caller (a button or an event).
        if (isSelfStart)
        {
            InitGame();
        }
    }




    void GetDate()
    {
        System.DateTime myDate = System.DateTime.Now;
        hours = myDate.Hour;
        mins = myDate.Minute;
        secs = myDate.Second;


        // 6 degrees per second or minute and 30 per hour, negated so the hands turn clockwise; the
        // hour hand uses whole hours only, so 14:50 gives 420 degrees, the same as pointing at 2.
        var sRot = secs * 6;
        secondStick.SetRotation(0.0f, 0.0f, -sRot);

        var mRot = mins * 6;
        MinuteStick.SetRotation(0.0f, 0.0f, -mRot);

        var hRot = hours * 30;
        HourStick.SetRotation(0.0f, 0.0f, -hRot);
    }



    public void InitGame()
    {
        // Runs on every start, whichever phase comes first.
        popup.popUp(0, 1f, 2f);

        if (isDragObjAtStart)
        {
            ErrorThrow("DRAG AND DROP STARTED");

            if (isPopupAvailable)
            {
                if (dragItemPopup != null)
                {
                    dragItemPopup.SetActive(true);
                }
                else
                {
                    ErrorThrow("Drag Item Popup Not Set");
                }
            }
            if (DragObjects.Length > 0)
            {
                for (int i = 0; i < DragObjects.Length; i++)
                {
                    DragObjects[i].EnableDrag(true);
                }

            }
            else
            {
                ErrorThrow("Drag Objects Not Set");
            }
            if (handArrow != null)
            {
                if (DragObjects[0] != null)
                {
                    // Hint animation from the first drag item to its end object.
                    handArrow.arrowhandAnim(DragObjects[0], DragEndObjs[0], 1.5f);
                }
                else
                {
                    ErrorThrow("Drag Objects Not Set");
                }
            }
            else
            {
                ErrorThrow("Arrow Hand Item Not Set");
            }




        }
        else
        {
            startCleaningProcess();
        }


    }



    public void beginDragItems(GameObject obj)
    {

        // Hides the hint hand as soon as any drag begins.
        handArrow.HideHand();

        if (DragObjects.Length > 0)
        {
            curObj = obj;
            // Relies on the "DragObjects-group-index" names set in Start; index 1 is the group and
            // index 2 the overall index.
            string[] splitArr = obj.name.Split('-');
            curDragID = int.Parse(splitArr[1]);
            curEndID = int.Parse(splitArr[2]);
            Pos = curObj.GetPosition();
        }
        else
        {
            ErrorThrow("Drag Object Not Set");
        }

    }

    public void onDragItems()
    {


        if (DragObjects.Length > 0)
        {
            curObj.getMousePosition();
        }

    }

    /// <summary>
    /// Checks every target; the first one within distance 2 whose index equals the item's group
    /// counts as a hit: the item is hidden, its end object shown and the counter raised. Hit or
    /// miss, the item is moved back to Pos.
    /// </summary>
    public void EndDragItems()
    {
        if (DragHit.Length > 0)
        {
            for (int i = 0; i < DragHit.Length; i++)
            {

                float val = curObj.getDistance(DragHit[i]);
                print(val);

                // A nearby target of a different group is ignored, so a wrong drop just snaps
                // back.
                if (val < 2f)
                {
                    if (curDragID == (int.Parse(DragHit[i].name)))
                    {
                        if (StarParticle != null)
                        {

                            StarParticle.gameObject.SetPosition(curObj);
                            StarParticle.Play();
                        }
                        else
                        {
                            ErrorThrow("Star Particle Not Set");
                        }

                        curObj.SetActive(false);
                        if (DragEndObjs.Length > curEndID)
                        {
                            DragEndObjs[curEndID].SetActive(true);
                        }
                        else
                        {
                            ErrorThrow("Drag End Item Not Set");
                        }

                        dragCount++;
                        // Shows progress such as "3/5" against the total number of drag items.
                        dragCountText.text = dragCount + "/" + DragObjects.Length;
                        settingMngr.RevealSnd();
                        break;

                    }
                }

            }

            // Runs after every drop, but only acts once dragCount reaches the total.
            checkDragItemEnd();
        }
        else
        {
            ErrorThrow("Drag Hit Object Not Set");
        }

        if (DragObjects.Length > 0)
        {
            curObj.SetPosition(Pos);
        }

    }


    void checkDragItemEnd()
    {
        if (DragObjects.Length > 0 && dragCount >= DragObjects.Length)
        {
            popup.popUp(1, 0, 2f);
            ErrorThrow("DRAG AND DROP FINISHED");
            // GetPersistentEventCount counts only listeners stored on the event asset, so
            // listeners added only at runtime through AddListener are not invoked here.
            if (onCompleteDragItem.GetPersistentEventCount() > 0)
            {
                onCompleteDragItem.Invoke();

            }

            // With proceedToClean false, the cleaning phase waits for a direct call to
            // startCleaningProcess.
            if (proceedToClean)
            {
                startCleaningProcess();
            }
        }

    }








    public void startCleaningProcess()
    {

        ErrorThrow("CLEANING PROCESS STARTED");

        // Ensures each icon button has a CanvasGroup, added only when it is missing.
        for (int i = 0; i < cleanIconBtn.Length; i++)
        {
            checkCanvasGroup(cleanIconBtn[i]);
        }

        for (int i = 0; i < CleanObjects.Length; i++)
        {
            CleanObjects[i].name = i.ToString();
        }

        // Each character of cleaningOrder is one digit and picks a CleanObjects index, so there
        // can be at most 10 tools. rub has one flag per tool and is indexed by tool id. When
        // cleaningOrder is empty, tempArr2 stays null and the else branch below throws.
        if (cleaningOrder.Length > 0)
        {
            tempArr2 = new int[cleaningOrder.Length];
            for (int i = 0; i < cleaningOrder.Length; i++)
            {
                tempArr2[i] = int.Parse(cleaningOrder[i].ToString());

            }
            // Resets every tool flag to false; only EnableObj turns one on.
            rub = new bool[CleanObjects.Length];
            curID = tempArr2[curBtn];
        }


        // In icon mode only the button of the first tool in the order is enabled and the panel
        // shown; rub stays false until EnableObj, which is public, is called. Otherwise the first
        // tool is enabled directly.
        if (isIconClean)
        {
            EnableBtn();
            cleanObjPanel.SetActive(true);


            for (int i = 0; i < cleanIconBtn.Length; i++)
            {
                cleanIconBtn[i].popUp(0, 1f, 1f);
            }


        }
        else
        {
            EnableObj(tempArr2[curBtn]);
            curBtn++;
        }

    }



    /// <summary>
    /// Leaves only the icon of the next tool in the order enabled. With cleaningOrder "201" and
    /// curBtn 0, only cleanIconBtn[2] is enabled and curBtn becomes 1.
    /// </summary>
    void EnableBtn()
    {

        int tempVal = tempArr2[curBtn];

        for (int i = 0; i < cleanIconBtn.Length; i++)
        {
            cleanIconBtn[i].EnableDrag(false);
        }

        cleanIconBtn[tempVal].EnableDrag(true);

        curBtn++;
    }

    /// <summary>
    /// Shows tool n and sets its rub flag so onDrag starts working for it; when popups are used,
    /// CleanPopup must have an entry at n.
    /// </summary>
    public void EnableObj(int n)
    {
        CleanObjects[n].SetActive(true);
        CleanObjects[n].EnableDrag(true);
        CleanObjects[n].popUp(0, 1, .7f);
        if (isPopupAvailable)
        {
            if (CleanPopup.Length > 0)
            {
                if (CleanPopup[n] != null)
                {
                    CleanPopup[n].SetActive(true);
                }
                else
                {
                    ErrorThrow("Clean Popup Not Set");
                }
            }
            else
            {
                ErrorThrow("Clean Popup Not Set");
            }
        }



        rub[n] = true;
    }





    public void BeginClean(GameObject obj)
    {
        // The name is the index set in startCleaningProcess.
        curID = int.Parse(obj.name);
        curObj = obj;
        Pos = curObj.transform.position;

        if (loader != null)
        {
            loader.SetActive(true);
        }
        else
        {
            ErrorThrow("Progress Loader Not Set");
        }

        if (CleanParticle.Length > 0)
        {
            if (CleanParticle[curID] != null)
            {
                CleanParticle[curID].gameObject.SetActive(true);
            }
        }

        // Picks a sound by tool id.
        setSounds(curID);


        if (CleanHit[curID] == null)
        {
            curCleanHit = curObj;
        }
        else
        {
            curCleanHit = CleanHit[curID];
        }

    }



    /// <summary>
    /// Runs on each drag event of the current tool and does nothing unless its rub flag is set; the
    /// branch is chosen by tool id, and ids 4, 5 and 7 have none, so those tools never progress
    /// here.
    /// </summary>
    public void onDrag()
    {

        if (rub[curID])
        {
            curObj.getMousePosition();
            if (curID == 0)
            {
                if (showerMode == 0)
                {
                    for (int i = 0; i < dust1.Length; i++)
                    {


                        // Each dust piece within 1.5 of the hit point loses 0.005 alpha per call.
                        // Progress is 1 minus the array-wide alpha value divided by the count:
                        // with 4 pieces and a value of 3 the bar shows 0.25.
                        if (dust1[i].getAlpha() > 0)
                        {
                            dist = curCleanHit.getDistance(dust1[i]);


                            if (dist < 1.5f)
                            {
                                CleanParticle[curID].Emit(1);
                                dust1[i].setAlpha(dust1[i].getAlpha() - 0.005f);
                                scaleVal = dust1.getAlpha() / dust1.Length;



                                scaleVal = 1 - scaleVal;
                                bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);

                            }
                            // Runs for every visible piece even when nothing was near, checking
                            // the last computed scaleVal.
                            ProgressEndCheck();
                        }
                    }

                }

            }
            if (curID == 1)
            {
                for (int i = 0; i < sprayWater.Length; i++)
                {

                    // Tool 1 fills the water instead: each nearby piece below full alpha gains 0.2
                    // per call, so five hits take a piece from 0 to 1, and the bar grows without
                    // inversion.
                    if (sprayWater[i].getAlpha() < 1f)
                    {
                        float val = curCleanHit.getDistance(sprayWater[i]);

                        if (i == 1)
                        {
                            print(val);
                        }

                        if (val < 1.5f)
                        {
                            print("spray hit");
                            CleanParticle[curID].Emit(1);
                            sprayWater[i].setAlpha(sprayWater[i].getAlpha() + 0.2f);
                            scaleVal = sprayWater.getAlpha() / sprayWater.Length;

                            bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);
                        }
                        ProgressEndCheck();
                    }
                }
            }




            if (curID == 2)
            {
                for (int i = 0; i < sprayWater.Length; i++)
                {


                    // Tool 2 fades the water added by tool 1 together with the mud at the same
                    // index, so dirtyMud needs at least as many entries as sprayWater.
                    if (sprayWater[i].getAlpha() > 0)
                    {
                        dist = curCleanHit.getDistance(sprayWater[i]);

                        if (dist < 1.5f)
                        {
                            CleanParticle[curID].Emit(1);
                            sprayWater[i].setAlpha(sprayWater[i].getAlpha() - 0.005f);
                            dirtyMud[i].setAlpha(dirtyMud[i].getAlpha() - 0.005f);

                            scaleVal = sprayWater.getAlpha() / sprayWater.Length;



                            scaleVal = 1 - scaleVal;
                            bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);

                        }
                        ProgressEndCheck();
                    }
                }

            }


            if (curID == 3)
            {
                for (int i = 0; i < floorWater.Length; i++)
                {
                    if (floorWater[i].getAlpha() > 0)
                    {
                        dist = curCleanHit.getDistance(floorWater[i]);


                        // Tool 3 uses a wider reach of 3 for floor water.
                        if (dist < 3f)
                        {
                            CleanParticle[curID].Emit(1);
                            floorWater[i].setAlpha(floorWater[i].getAlpha() - 0.005f);
                            scaleVal = floorWater.getAlpha() / floorWater.Length;



                            scaleVal = 1 - scaleVal;
                            bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);

                        }
                        ProgressEndCheck();
                    }
                }
            }

            // These tools raise dummy alphas within a reach of 3.5 and emit no particles.
            if (curID == 6 || curID == 8 || curID == 9)
            {
                for (int i = 0; i < dummy.Length; i++)
                {
                    if (dummy[i].getAlpha() < 1f)
                    {
                        dist = curCleanHit.getDistance(dummy[i]);


                        if (dist < 3.5f)
                        {
                            dummy[i].setAlpha(dummy[i].getAlpha() + 0.005f);
                            scaleVal = dummy.getAlpha() / dummy.Length;
                            bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);
                        }
                        ProgressEndCheck();
                    }
                }
            }


        }


    }



    /// <summary>
    /// Stops sounds, snaps the tool back and hides its particles; rub and the overlay alphas are
    /// kept, so a later drag of the same tool continues where it left off.
    /// </summary>
    public void EndClean()
    {
        settingMngr.StopSounds();
        curObj.transform.position = Pos;
        if (CleanParticle.Length > 0)
        {
            if (CleanParticle[curID] != null)
            {
                CleanParticle[curID].gameObject.SetActive(false);
            }
        }


    }

    void ProgressEndCheck()
    {
        // 0.98 rather than 1 lets a tool finish without reaching exact full or zero alpha.
        if (rub[curID] && scaleVal >= .98f)
        {

            if (curID == 0)
            {
                showerMode++;
            }

            if (CleanParticle.Length > 0)
            {
                if (CleanParticle[curID] != null)
                {
                    CleanParticle[curID].gameObject.SetActive(false);
                }
            }

            scaleVal = 0;
            rub[curID] = false;
            loader.SetActive(false);

            settingMngr.StopSounds();


            // The bar goes back to a thin sliver, not zero width.
            bar.transform.localScale = new Vector3(0.01f, 1f, 1f);
            curObj.transform.position = Pos;
            curObj.SetActive(false);

            checkCleaningEnd();

        }



    }


    void checkCleaningEnd()
    {
        // Cleaning ends once every digit has been used: with "201", curBtn reaches 3 after the
        // third tool.
        if (curBtn >= cleaningOrder.Length)
        {
            ErrorThrow("CLEANING LEVEL FINSIHED");
            if (onCompleteCleaning.GetPersistentEventCount() > 0)
            {
                onCompleteCleaning.Invoke();

            }
        }
        else
        {
            if (isIconClean)
            {
                EnableBtn();
            }
            else
            {
                print(tempArr2[curBtn]);
                EnableObj(tempArr2[curBtn]);
                curBtn++;
            }

        }
    }


    void setSounds(int n)
    {
        // With soundStartIndex 4, tool 2 plays sound 6.
        settingMngr.PlayParticleSnd(soundStartIndex + n);
    }




    void checkCanvasGroup(GameObject obj)
    {
        if (obj.GetComponent<CanvasGroup>() == null)
        {
            obj.AddComponent<CanvasGroup>();
        }
    }


    void ErrorThrow(string str)
    {
        // Only logs; execution continues after a reported problem.
        Debug.Log(str);
    }

}
