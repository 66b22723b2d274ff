/*
 * Runs a drag-and-drop activity in which the player drags one tool over draggable items to pick
 * one up, then carries it onto the first hit target, where its sprite fills the next end slot.
 * Start prepares and names the objects and, when DragOnStart is set, calls InitDragFunction, which
 * enables the tool, targets and items and counts them. beginDragTool, onDragTool and EndDragTool
 * are called in that order for each drag, sharing curObj, Pos, isCatched and curSpr. Once
 * CompletedItems reaches the number of end slots, the tool and targets are switched off and
 * onCompleteDrag fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DragAndDropWithToolManager : MonoBehaviour
{

    /// <summary>
    /// Looked up in Start and used for the pick-up and reveal sounds, so Start must run before any
    /// drag.
    /// </summary>
    private SettingsManager settingMngr;
    public bool DragOnStart = true;
    public bool EndObjectVisible = true;
    public Text countTxt;
    public bool hideEndObjects = true;
    public GameObject[] DragObjects;
    public GameObject[] DragHit;
    public GameObject[] DragEndObjects;
    public GameObject DragTool;
    public bool TutorialMode = true;
    public GameObject curObj;
    public GameObject HandArrow;
    public GameObject hitObjOnTool;
    public GameObject ToolHit;
    private int curDragID;
    private int CurEndID;
    private bool isCatched;
    private bool isFirst;
    public static GameObject curEndObj;

    public string[] ItemSeparator;
    public ParticleSystem StarParticle;
    /// <summary>
    /// tempArr holds the item count of each group, parsed from ItemSeparator in Start.
    /// </summary>
    public int[] tempArr, tempArr2;
    public int TotalDragItems;
    public int CompletedItems;
    public int RemainingItems;
    /// <summary>
    /// Group index used while naming drag objects; it keeps its last value after Start.
    /// </summary>
    public int curStep;
    public int prevStep;
    public int handStartObj;
    private Sprite curSpr;
    /// <summary>
    /// Tool position saved in beginDragTool and restored after every drop, whether or not it
    /// succeeded.
    /// </summary>
    private Vector3 Pos;
    private float dist;

    //Trigger on Drag End
    public UnityEvent onCompleteDrag;

    void Start()
    {
        // Throws if no active object named SettingPanel exists or it lacks a SettingsManager.
        settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        //Drag object intial settings like disable, add component etc.
        for (int i = 0; i < DragObjects.Length; i++)
        {
            checkCanvasGroup(DragObjects[i]);
            DragObjects[i].EnableDrag(false);
        }
        //Drag end object setting

        if (hideEndObjects)
        {
            for (int i = 0; i < DragEndObjects.Length; i++)
            {
                DragEndObjects[i].SetActive(false);
            }
        }

        // ItemSeparator must hold at least DragHit.Length strings that parse as integers, or
        // int.Parse or the indexer throws.
        tempArr = new int[DragHit.Length];
        for (int x = 0; x < tempArr.Length; x++)
        {
            tempArr[x] = int.Parse(ItemSeparator[x]);

        }
        // Names each item with its group. With ItemSeparator {"2","3"} and five items, items 0 and
        // 1 stay in group 0; at item 2 the test 2 < 2 + 0 fails, so curStep becomes 1, and items 2
        // to 4 then pass against 3 + 2.
        for (int i = 0; i < DragObjects.Length; i++)
        {
            if (curStep - 1 >= 0)
            {
                prevStep = 0;
                for (int z = 0; z < curStep; z++)
                {
                    prevStep += tempArr[z];
                }
            }
            if (i < tempArr[curStep] + prevStep)
            {

                DragObjects[i].name = "DragObjects-" + curStep + "-" + i;
            }
            else
            {
                curStep++;
                DragObjects[i].name = "DragObjects-" + curStep + "-" + i;
            }
        }
        //Drag Hit object naming
        for (int i = 0; i < DragHit.Length; i++)
        {
            DragHit[i].name = i.ToString();
        }

        if (DragOnStart)
        {
            InitDragFunction();
        }
    }

    public void InitDragFunction()
    {
        DragTool.SetActive(true);
        DragTool.EnableDrag(true);

        for (int i = 0; i < DragHit.Length; i++)
        {
            DragHit[i].SetActive(true);
            DragHit[i].popUp(0, 1, 0.7f);
        }

        // Counts grow by DragObjects.Length on every call, so calling this twice doubles the
        // totals.
        for (int i = 0; i < DragObjects.Length; i++)
        {
            DragObjects[i].EnableDrag(true);
            TotalDragItems++;
            RemainingItems++;
        }
        if (TutorialMode)
        {
            if (HandArrow != null)
            {
                print("Hand print");
                HandArrow.arrowhandAnim(DragTool, DragObjects[0], 1f);
            }
            else
            {
                ErrorThrow("Hand Pointer Missing");
            }
        }
    }

    public void beginDragTool(GameObject obj)
    {
        if (TutorialMode && HandArrow != null)
        {
            HandArrow.HideHand();
        }
        curObj = obj;
        Pos = curObj.GetPosition();
    }

    public void onDragTool()
    {
        curObj.getMousePosition();
        // Only one item can ride on the tool; the loop stops at the first active item within
        // range.
        if (!isCatched)
        {
            for (int i = 0; i < DragObjects.Length; i++)
            {
                if (DragObjects[i].activeSelf)
                {
                    if (ToolHit != null)
                    {
                        // Distance is measured from ToolHit when set, otherwise from the dragged
                        // tool itself.
                        dist = ToolHit.getDistance(DragObjects[i]);
                    }
                    else
                    {
                        dist = curObj.getDistance(DragObjects[i]);
                    }
                    if (dist < 0.5f)
                    {
                        isCatched = true;
                        if (!isFirst && HandArrow != null)
                        {
                            isFirst = true;
                            // Runs once per session when HandArrow is set, even when TutorialMode
                            // is off.
                            HandArrow.arrowhandAnim(DragObjects[i], DragHit[0], 1f);
                        }
                        curSpr = DragObjects[i].GetSprite();
                        DragObjects[i].SetActive(false);
                        hitObjOnTool.SetSprite(curSpr, 130, true);
                        hitObjOnTool.SetActive(true);
                        settingMngr.DropSnd();
                        break;
                    }

                }
            }
        }
    }

    public void EndDragTool()
    {
        // If an item is carried but dropped farther than 2 from DragHit[0], isCatched stays true
        // and hitObjOnTool stays shown, so the item is still carried on the next drag.
        if (isCatched)
        {
            dist = hitObjOnTool.getDistance(DragHit[0]);
            if (dist < 2)
            {
                if (HandArrow != null)
                    HandArrow.SetActive(false);
                isCatched = false;
                curObj.SetPosition(Pos);
                hitObjOnTool.SetActive(false);
                // CompletedItems picks the next end slot; it has to stay below
                // DragEndObjects.Length.
                DragEndObjects[CompletedItems].SetSprite(curSpr,100,true);
                DragEndObjects[CompletedItems].SetActive(true);
                settingMngr.RevealSnd();
                StarParticle.Play();
                StarParticle.gameObject.SetPosition(DragHit[0]);
                CompletedItems++;
                // Shows progress, e.g. "3/5" after the third drop of five items.
                countTxt.text= CompletedItems + "/" + TotalDragItems ;
                checkDragItemEnd();
            }
            else
            {
                curObj.SetPosition(Pos);
            }
        }
        else
        {
            curObj.SetPosition(Pos);
        }
        // Hides the first target again after each drop once every end slot is filled.
        if (CompletedItems >= DragEndObjects.Length)
        {
            DragHit[0].popUp(1, 0, 0.5f);
        }
    }

    void checkDragItemEnd()
    {
        if (CompletedItems >= DragEndObjects.Length)
        {

            ErrorThrow("DRAG AND DROP FINISHED");
            DragTool.EnableDrag(false);
            DragTool.SetActive(false);

            for (int i = 0; i < DragHit.Length; i++)
            {
                DragHit[i].SetActive(false);
                DragHit[i].popUp(1, 0, 0.7f);
            }
            // GetPersistentEventCount counts only listeners set in the Inspector, so listeners
            // added in code alone are never invoked here.
            if (onCompleteDrag.GetPersistentEventCount() > 0)
            {
                onCompleteDrag.Invoke();
            }
        }
    }

    private void checkCanvasGroup(GameObject obj)
    {
        // Adds a CanvasGroup only when missing, so repeated calls never stack components.
        if (obj.GetComponent<CanvasGroup>() == null)
        {
            obj.AddComponent<CanvasGroup>();
        }
    }

    private void ErrorThrow(string str)
    {
        Debug.Log(str);
    }


}
