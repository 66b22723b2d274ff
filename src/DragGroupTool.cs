/*
 * Runs a drag-and-drop level where pieces are dropped onto slots split into up to ten groups, plus
 * a screwdriver stage that works on the slots of group 0 or group 1. StartDrag resets the board.
 * BeginDragGroup reads a piece's index and group from its name, hides the piece and shows runObj
 * in its place. Drag makes runObj follow the pointer, and EndDragGroup places the piece on the
 * first free slot of its group, in array order, that lies within hitValue. When isOnebyone is set,
 * a group accepts pieces only after the group before it is full. The screwdriver methods share
 * count with EndCheck and reset it through the delayed HideScrewAnim callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DragGroupTool : MonoBehaviour
{
    public GameObject arrow;
    public GameObject nextBtn, moreBtn, doneBtn, hAd, hand, runObj;
    public GameObject screwDriver, screwDriverHit;
    /// <summary>
    /// Distance threshold for a drop. A slot counts as hit only when the measured distance is
    /// strictly below this value.
    /// </summary>
    public float hitValue;
    public bool isDefaultStart, isOnebyone;

    public ParticleSystem rewP;
    public GameObject[] endObjs;
    public GameObject[] dragObjs;
    public GameObject[] screwAnimObjs;
    /// <summary>
    /// Slots for group 0. The screwdriver methods use these slots too, and DoHandAnim falls back to
    /// the first one when endObjs is empty.
    /// </summary>
    public GameObject[] group0EndObjs;
    public GameObject[] group1EndObjs;
    public GameObject[] group2EndObjs;
    public GameObject[] group3EndObjs;
    public GameObject[] group4EndObjs;
    public GameObject[] group5EndObjs;
    public GameObject[] group6EndObjs;
    public GameObject[] group7EndObjs;
    public GameObject[] group8EndObjs;
    public GameObject[] group9EndObjs;

    /// <summary>
    /// Each flag array is parallel to its group's slot array: entry i is true once slot i of that
    /// group is filled. Start sizes each array to match its slot array.
    /// </summary>
    private bool[] isGroup0ObjPlaced;
    private bool[] isGroup1ObjPlaced;
    private bool[] isGroup2ObjPlaced;
    private bool[] isGroup3ObjPlaced;
    private bool[] isGroup4ObjPlaced;
    private bool[] isGroup5ObjPlaced;
    private bool[] isGroup6ObjPlaced;
    private bool[] isGroup7ObjPlaced;
    private bool[] isGroup8ObjPlaced;
    private bool[] isGroup9ObjPlaced;

    /// <summary>
    /// curGId selects which group's arrays the current drag uses. curId holds the index parsed from
    /// the dragged object's name.
    /// </summary>
    private int curId, curGId;
    /// <summary>
    /// count tallies successful drops: group drops in EndCheck and screw drops in the driver
    /// methods. curI is the slot that the pending HideScrewAnim callback refers to.
    /// </summary>
    private int count, curI;
    private bool isDragStart;
    private float dist;
    private Vector3 startPos;
    private Sprite curSpr;
    private GameObject curObj;
    /// <summary>
    /// curGroupEndObjs points at one of the group slot arrays, so it refers to that array itself.
    /// isCurGroupObjPlaced is a separate new array that copies the group's flags when a drag
    /// begins.
    /// </summary>
    private GameObject[] curGroupEndObjs;
    private bool[] isCurGroupObjPlaced;

    public UnityEvent[] OnComplete;

    /// <summary>
    /// groupObjCount[g] counts pieces placed in group g. isGroupPlaced[g] becomes true once that
    /// count reaches the group's slot count. Both are indexed by group id from 0 to 9.
    /// </summary>
    public int[] groupObjCount;
    public bool[] isGroupPlaced;


    // Use this for initialization
    void Start()
    {
        // Both public arrays are replaced with fresh ten-element arrays, one entry per group
        // field, so any values set before Start are discarded.
        groupObjCount = new int[10];
        isGroupPlaced = new bool[10];

        isGroup0ObjPlaced = new bool[group0EndObjs.Length];
        isGroup1ObjPlaced = new bool[group1EndObjs.Length];
        isGroup2ObjPlaced = new bool[group2EndObjs.Length];
        isGroup3ObjPlaced = new bool[group3EndObjs.Length];
        isGroup4ObjPlaced = new bool[group4EndObjs.Length];
        isGroup5ObjPlaced = new bool[group5EndObjs.Length];
        isGroup6ObjPlaced = new bool[group6EndObjs.Length];
        isGroup7ObjPlaced = new bool[group7EndObjs.Length];
        isGroup8ObjPlaced = new bool[group8EndObjs.Length];
        isGroup9ObjPlaced = new bool[group9EndObjs.Length];

        // StartDrag writes into the flag arrays, so it may only run after they are allocated
        // above.
        if (isDefaultStart)
        {
            StartDrag();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Plays the hint from the first drag piece to the first plain slot, or to group 0's first slot
    /// if there are no plain slots. Nothing plays if both are empty. dragObjs must have at least
    /// one entry.
    /// </summary>
    void DoHandAnim()
    {
        if (endObjs.Length > 0)
            ExtensionMethods.arrowhandAnim(hand, dragObjs[0], endObjs[0], 1);
        else if (group0EndObjs.Length > 0)
            ExtensionMethods.arrowhandAnim(hand, dragObjs[0], group0EndObjs[0], 1);
    }

    /// <summary>
    /// Shows the tool and pieces, whitens every slot and clears the per-slot flags and the
    /// per-group counts. count is left as it is.
    /// </summary>
    public void StartDrag()
    {
        isDragStart = true;
        System.Array.Clear(groupObjCount, 0, groupObjCount.Length);
        isGroupPlaced.BoolControl(false);
        gameObject.SetActive(true);
        ExtensionMethods.VisibleObj(gameObject, true);
        DoHandAnim();

        for (int i = 0; i < dragObjs.Length; i++)
        {
            dragObjs[i].VisibleObj(true);
            dragObjs[i].SetActive(true);
        }

        for (int i = 0; i < endObjs.Length; i++)
        {
            endObjs[i].SetColor(Color.white);
        }

        for (int i = 0; i < group0EndObjs.Length; i++)
        {
            // Renames each slot to "index-group", for example slot 2 of group 3 becomes "2-3".
            // This is the same form BeginDragGroup parses from a dragged object's name.
            group0EndObjs[i].name = i + "-" + 0;
            group0EndObjs[i].SetColor(Color.white);
            isGroup0ObjPlaced[i] = false;
        }

        for (int i = 0; i < group1EndObjs.Length; i++)
        {
            group1EndObjs[i].name = i + "-" + 1;
            group1EndObjs[i].SetColor(Color.white);
            isGroup1ObjPlaced[i] = false;
        }

        for (int i = 0; i < group2EndObjs.Length; i++)
        {
            group2EndObjs[i].name = i + "-" + 2;
            group2EndObjs[i].SetColor(Color.white);
            isGroup2ObjPlaced[i] = false;
        }

        for (int i = 0; i < group3EndObjs.Length; i++)
        {
            group3EndObjs[i].name = i + "-" + 3;
            group3EndObjs[i].SetColor(Color.white);
            isGroup3ObjPlaced[i] = false;
        }

        for (int i = 0; i < group4EndObjs.Length; i++)
        {
            group4EndObjs[i].name = i + "-" + 4;
            group4EndObjs[i].SetColor(Color.white);
            isGroup4ObjPlaced[i] = false;
        }

        for (int i = 0; i < group5EndObjs.Length; i++)
        {
            group5EndObjs[i].name = i + "-" + 5;
            group5EndObjs[i].SetColor(Color.white);
            isGroup5ObjPlaced[i] = false;
        }

        for (int i = 0; i < group6EndObjs.Length; i++)
        {
            group6EndObjs[i].name = i + "-" + 6;
            group6EndObjs[i].SetColor(Color.white);
            isGroup6ObjPlaced[i] = false;
        }

        for (int i = 0; i < group7EndObjs.Length; i++)
        {
            group7EndObjs[i].name = i + "-" + 7;
            group7EndObjs[i].SetColor(Color.white);
            isGroup7ObjPlaced[i] = false;
        }

        for (int i = 0; i < group8EndObjs.Length; i++)
        {
            group8EndObjs[i].name = i + "-" + 8;
            group8EndObjs[i].SetColor(Color.white);
            isGroup8ObjPlaced[i] = false;
        }

        for (int i = 0; i < group9EndObjs.Length; i++)
        {
            group9EndObjs[i].name = i + "-" + 9;
            group9EndObjs[i].SetColor(Color.white);
            isGroup9ObjPlaced[i] = false;
        }
    }

    /// <summary>
    /// Does nothing unless StartDrag has run and EndLevelActivity has not yet cleared isDragStart.
    /// </summary>
    public void BeginDragGroup(GameObject obj)
    {
        if (isDragStart == true)
        {
            hand.HideHand();
            curObj = obj;
            curSpr = curObj.GetSprite();
            // The name must be two integers joined by '-', for example "4-2" gives curId 4 and
            // curGId 2. A name without '-' throws an index error, and a non-numeric part throws
            // FormatException.
            curId = int.Parse(obj.name.Split('-')[0]);
            curGId = int.Parse(obj.name.Split('-')[1]);
            // The piece stays in place but is made invisible. EndDragGroup either hides it for
            // good or sets its alpha back to 1.
            curObj.setAlpha(0);

            // A group id outside 0–9 matches no branch. curGroupEndObjs and isCurGroupObjPlaced
            // then keep whatever the previous drag left, or stay null on the first drag.
            if (curGId == 0)
            {
                curGroupEndObjs = group0EndObjs;
                isCurGroupObjPlaced = new bool[group0EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup0ObjPlaced[i];
                }
            }
            else if (curGId == 1)
            {
                curGroupEndObjs = group1EndObjs;
                isCurGroupObjPlaced = new bool[group1EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup1ObjPlaced[i];
                }
            }
            else if (curGId == 2)
            {
                curGroupEndObjs = group2EndObjs;
                isCurGroupObjPlaced = new bool[group2EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup2ObjPlaced[i];
                }
            }
            else if (curGId == 3)
            {
                curGroupEndObjs = group3EndObjs;
                isCurGroupObjPlaced = new bool[group3EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup3ObjPlaced[i];
                }
            }
            else if (curGId == 4)
            {
                curGroupEndObjs = group4EndObjs;
                isCurGroupObjPlaced = new bool[group4EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup4ObjPlaced[i];
                }
            }
            else if (curGId == 5)
            {
                curGroupEndObjs = group5EndObjs;
                isCurGroupObjPlaced = new bool[group5EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup5ObjPlaced[i];
                }
            }
            else if (curGId == 6)
            {
                curGroupEndObjs = group6EndObjs;
                isCurGroupObjPlaced = new bool[group6EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup6ObjPlaced[i];
                }
            }
            else if (curGId == 7)
            {
                curGroupEndObjs = group7EndObjs;
                isCurGroupObjPlaced = new bool[group7EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup7ObjPlaced[i];
                }
            }
            else if (curGId == 8)
            {
                curGroupEndObjs = group8EndObjs;
                isCurGroupObjPlaced = new bool[group8EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup8ObjPlaced[i];
                }
            }
            else if (curGId == 9)
            {
                curGroupEndObjs = group9EndObjs;
                isCurGroupObjPlaced = new bool[group9EndObjs.Length];
                for (int i = 0; i < isCurGroupObjPlaced.Length; i++)
                {
                    isCurGroupObjPlaced[i] = isGroup9ObjPlaced[i];
                }
            }

            // runObj takes the piece's rotation, scale and sprite. From here on it is the object
            // that Drag moves.
            startPos = obj.transform.position;
            runObj.SetRotation(obj);
            runObj.SetScale(obj);
            runObj.SetSprite(curSpr, 100);
            runObj.SetActive(true);
        }
    }

    /// <summary>
    /// Used for objects that move themselves, such as the screwdriver. No runObj is involved and
    /// isDragStart is not checked. startPos lets the EndDragDriver methods put the object back.
    /// </summary>
    public void BeginDragObj(GameObject obj)
    {
        hand.HideHand();
        curObj = obj;
        startPos = obj.transform.position;
    }

    public void Drag()
    {
        if (isDragStart == true)
        {
            runObj.getMousePosition();
        }
    }

    public void DragObj()
    {
        curObj.getMousePosition();
    }

    public void EndDragGroup()
    {
        if (isDragStart == true)
        {
            bool isObjPlaced = false;
            // Slots are tested in array order, and the first free slot in range takes the piece.
            for (int i = 0; i < curGroupEndObjs.Length; i++)
            {
                dist = runObj.getDistance(curGroupEndObjs[i]);
                if (dist < hitValue && !isCurGroupObjPlaced[i])
                {
                    // Group 0 has no predecessor, so it always accepts pieces. For group g above
                    // 0, a drop is refused while group g−1 is not yet full. The refusal returns at
                    // the first eligible slot without trying the others, restores the piece and
                    // hides runObj.
                    if (isOnebyone && curGId - 1 >= 0)
                    {
                        if (!isGroupPlaced[curGId - 1])
                        {
                            runObj.SetActive(false);
                            curObj.setAlpha(1);
                            return;
                        }
                    }
                    curObj.SetActive(false);
                    isObjPlaced = true;
                    // The snapshot and the group's own flag array are both marked, so the slot
                    // stays filled for later drags.
                    isCurGroupObjPlaced[i] = true;
                    groupObjCount[curGId]++;

                    if (curGId == 0)
                    {
                        isGroup0ObjPlaced[i] = true;
                        // Example: with three slots in group 0, the third drop makes
                        // groupObjCount[0] equal 3. Group 0 is then complete, which unlocks group
                        // 1 when isOnebyone is set.
                        if (groupObjCount[0] >= group0EndObjs.Length)
                        {
                            isGroupPlaced[0] = true;
                        }
                    }
                    else if (curGId == 1)
                    {
                        isGroup1ObjPlaced[i] = true;
                        if (groupObjCount[1] >= group1EndObjs.Length)
                        {
                            isGroupPlaced[1] = true;
                        }
                    }
                    else if (curGId == 2)
                    {
                        isGroup2ObjPlaced[i] = true;
                        if (groupObjCount[2] >= group2EndObjs.Length)
                        {
                            isGroupPlaced[2] = true;
                        }
                    }
                    else if (curGId == 3)
                    {
                        isGroup3ObjPlaced[i] = true;
                        if (groupObjCount[3] >= group3EndObjs.Length)
                        {
                            isGroupPlaced[3] = true;
                        }
                    }
                    else if (curGId == 4)
                    {
                        isGroup4ObjPlaced[i] = true;
                        if (groupObjCount[4] >= group4EndObjs.Length)
                        {
                            isGroupPlaced[4] = true;
                        }
                    }
                    else if (curGId == 5)
                    {
                        isGroup5ObjPlaced[i] = true;
                        if (groupObjCount[5] >= group5EndObjs.Length)
                        {
                            isGroupPlaced[5] = true;
                        }
                    }
                    else if (curGId == 6)
                    {
                        isGroup6ObjPlaced[i] = true;
                        if (groupObjCount[6] >= group6EndObjs.Length)
                        {
                            isGroupPlaced[6] = true;
                        }
                    }
                    else if (curGId == 7)
                    {
                        isGroup7ObjPlaced[i] = true;
                        if (groupObjCount[7] >= group7EndObjs.Length)
                        {
                            isGroupPlaced[7] = true;
                        }
                    }
                    else if (curGId == 8)
                    {
                        isGroup8ObjPlaced[i] = true;
                        if (groupObjCount[8] >= group8EndObjs.Length)
                        {
                            isGroupPlaced[8] = true;
                        }
                    }
                    else if (curGId == 9)
                    {
                        isGroup9ObjPlaced[i] = true;
                        if (groupObjCount[9] >= group9EndObjs.Length)
                        {
                            isGroupPlaced[9] = true;
                        }
                    }

                    curGroupEndObjs[i].SetActive(true);
                    // setAlpha is applied only when the slot has a CanvasGroup. A slot without one
                    // is only activated.
                    CanvasGroup cg = curGroupEndObjs[i].GetComponent<CanvasGroup>();
                    if (cg != null)
                    {
                        curGroupEndObjs[i].setAlpha(1);
                    }
                    rewP.gameObject.SetPosition(curGroupEndObjs[i]);
                    rewP.Play();
                    // EndCheck may end the level and clear isDragStart. runObj is still hidden
                    // below, because that step runs after the loop.
                    EndCheck();
                    // One drop fills at most one slot.
                    break;
                }
            }

            // No slot was in range and free, so the hidden piece is made visible again where it
            // was.
            if (!isObjPlaced)
            {
                curObj.setAlpha(1);
            }
            runObj.SetActive(false);
        }
    }

    /// <summary>
    /// count totals every successful drop across all groups. The level ends when it reaches all
    /// group slots. For groups of 3 and 4, that is 7 drops.
    /// </summary>
    void EndCheck()
    {
        SettingsManager.Instance.DropSnd();
        count++;
        // The target is the sum of every group's slot count. Empty groups add nothing.
        if (count >= group0EndObjs.Length + group1EndObjs.Length + group2EndObjs.Length + group3EndObjs.Length + group4EndObjs.Length + group5EndObjs.Length + group6EndObjs.Length + group7EndObjs.Length + group8EndObjs.Length + group9EndObjs.Length)
        {
            // groupObjCount and isGroupPlaced are not cleared here. StartDrag resets them before
            // the next round.
            count = 0;
            isGroup0ObjPlaced.BoolControl(false);
            isGroup1ObjPlaced.BoolControl(false);
            isGroup2ObjPlaced.BoolControl(false);
            isGroup3ObjPlaced.BoolControl(false);
            isGroup4ObjPlaced.BoolControl(false);
            isGroup5ObjPlaced.BoolControl(false);
            isGroup6ObjPlaced.BoolControl(false);
            isGroup7ObjPlaced.BoolControl(false);
            isGroup8ObjPlaced.BoolControl(false);
            isGroup9ObjPlaced.BoolControl(false);
            EndLevelActivity();
        }
    }

    /// <summary>
    /// Clearing isDragStart makes BeginDragGroup, Drag and EndDragGroup do nothing until StartDrag
    /// runs again. OnComplete must have at least one entry.
    /// </summary>
    void EndLevelActivity()
    {
        isDragStart = false;
        OnComplete[0].Invoke();
    }

    /// <summary>
    /// Shows the screwdriver and plays the hint from it to group 0's first slot.
    /// </summary>
    void EnableScewDriver()
    {
        screwDriver.popUp(0, 1, 1);
        ExtensionMethods.arrowhandAnim(hand, screwDriver, group0EndObjs[0], 1);
    }

    /// <summary>
    /// Same setup as BeginDragGroup but without groups. curId is read from a plain numeric name,
    /// and only when NameCheck accepts the name.
    /// </summary>
    public void BeginDrag(GameObject obj)
    {
        hand.HideHand();
        curObj = obj;
        curObj.setAlpha(0);
        curSpr = curObj.GetSprite();

        if (obj.NameCheck())
        {
            curId = int.Parse(obj.name);
        }

        startPos = obj.transform.position;
        runObj.SetRotation(obj);
        runObj.SetScale(obj);
        runObj.SetSprite(curSpr, 100);
        runObj.SetActive(true);
    }

    /// <summary>
    /// Checks screwDriverHit against group 0's free slots. On a hit, the driver is hidden, the
    /// slot's screw animation is shown, and HideScrewAnim runs two seconds later.
    /// </summary>
    public void EndDragDriver()
    {
        bool isObjPlaced = false;
        for (int i = 0; i < group0EndObjs.Length; i++)
        {
            dist = screwDriverHit.getDistance(group0EndObjs[i]);
            if (dist < hitValue && !isGroup0ObjPlaced[i])
            {
                SettingsManager.Instance.DropSnd();
                curObj.SetActive(false);
                isObjPlaced = true;
                isGroup0ObjPlaced[i] = true;
                count++;
                curI = i;
                // screwAnimObjs is indexed by the slot number, so it needs at least as many
                // entries as group 0 has slots.
                screwAnimObjs[i].SetActive(true);
                // The callback is found by name, so renaming HideScrewAnim would stop it from
                // running without any compile error.
                Invoke("HideScrewAnim", 2);
                break;
            }
        }

        // The driver goes back to where its drag began, whether it hit a slot or missed.
        curObj.SetPosition(startPos);
    }

    /// <summary>
    /// Group 1 version of EndDragDriver. It uses the same screwAnimObjs array, indexed by group 1's
    /// slot number, and schedules HideScrewAnim1.
    /// </summary>
    public void EndDragDriver1()
    {
        bool isObjPlaced = false;
        for (int i = 0; i < group1EndObjs.Length; i++)
        {
            dist = screwDriverHit.getDistance(group1EndObjs[i]);
            if (dist < hitValue && !isGroup1ObjPlaced[i])
            {
                SettingsManager.Instance.DropSnd();
                curObj.SetActive(false);
                isObjPlaced = true;
                isGroup1ObjPlaced[i] = true;
                count++;
                curI = i;
                screwAnimObjs[i].SetActive(true);
                Invoke("HideScrewAnim1", 2);
                break;
            }
        }

        curObj.SetPosition(startPos);
    }

    /// <summary>
    /// Once count reaches group 0's slot count, count starts again from zero for the next screw
    /// stage and OnComplete[1] fires. Otherwise the driver is shown again for the next screw.
    /// </summary>
    void HideScrewAnim()
    {
        screwAnimObjs[curI].SetActive(false);
        if (count >= group0EndObjs.Length)
        {
            count = 0;
            OnComplete[1].Invoke();
        }
        else
        {
            curObj.SetActive(true);
        }
    }

    /// <summary>
    /// Same as HideScrewAnim but measured against group 1's slot count. Both versions fire
    /// OnComplete[1], so OnComplete needs at least two entries.
    /// </summary>
    void HideScrewAnim1()
    {
        screwAnimObjs[curI].SetActive(false);
        if (count >= group1EndObjs.Length)
        {
            count = 0;
            OnComplete[1].Invoke();
        }
        else
        {
            curObj.SetActive(true);
        }
    }

    /// <summary>
    /// Hides this object through VisibleObj and fires the second completion event.
    /// </summary>
    void DoInvoke()
    {
        gameObject.VisibleObj(false);
        OnComplete[1].Invoke();
    }

    //do last associatd process
    public void LevelFinished1()
    {
        // Shows the end-of-level controls and plays the finish sound. hAd is optional, but nextBtn
        // and moreBtn must be assigned.
        nextBtn.SetActive(true);
        SettingsManager.Instance.LevelFinishSnd();
        if (hAd != null)
        {
            hAd.SetActive(true);
        }
        moreBtn.SetActive(true);
    }

}
