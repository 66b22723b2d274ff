/*
 * Runs a drag-and-drop sorting game where each item must be dropped on one particular dustbin.
 * Start collects items, end objects and dustbins from the hierarchy by child order and name, then
 * writes each item's step and index into its name. beginDragItems parses that name and saves the
 * item's place, onDragItems moves it and swings the lid, and EndDragItems tests the drop against
 * every dustbin. An accepted drop hides the item, reveals its end object and updates the counters,
 * and checkDragItemEnd runs the completion actions once all items are done. The three drag methods
 * share curObj, the parsed ids and the saved position and parent, so each end must follow its own
 * begin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DustbinCleanup : MonoBehaviour {    

    public GameObject DragObjectParent;
    public GameObject DragEndObjectParent;   
    public GameObject[] DragObjects;
    /// <summary>
    /// Direct children named "Dustbin", in child order; startSetup renames each to its index so
    /// EndDragItems can compare int.Parse of the name with an item's step.
    /// </summary>
    public GameObject[] DragHit;
    public GameObject[] DragEndObjects;
    /// <summary>
    /// Slot 0 holds the child named DustBinOutPos and slot 1 DustBinInPos; the first dustbin moves
    /// from slot 0 to slot 1 at start and back at the end.
    /// </summary>
    public GameObject[] dustbinMovePoses;

    public GameObject curObj;
    public GameObject HandArrow;
    public GameObject runObj;
    public GameObject dragPopup;
    public GameObject OuterParent;
    public GameObject InnerParent;
    public GameObject DustbinLid;
    public GameObject DustinAngleObj;

    public bool CustomEndMode;

    /// <summary>
    /// Static, so it is shared by every instance of this class; it keeps its previous value when
    /// CurEndID has no matching end object.
    /// </summary>
    public static GameObject curEndObj;    

    public bool isStartMove;
    public bool isEndMove;
    public bool isLastHide;

    public Text dragCountText;

    public string LevelName;

    /// <summary>
    /// Item counts per step, as text parsed with int.Parse in startSetup; if left empty it becomes
    /// one step holding every item.
    /// </summary>
    public string[] ItemSeparator;

    public ParticleSystem StarParticle;

    Vector3 DustbinStartPos;
    Vector3 Pos;

    public UnityEvent onCompleteDrag;

    public bool CanLidAnimMode;

    public int[] tempArr;
    public int[] tempArr2;
    /// <summary>
    /// Step parsed from the held item's name; a drop is accepted only on the dustbin whose index
    /// equals it.
    /// </summary>
    int curDragID;
    /// <summary>
    /// Item index parsed from the held item's name, used to pick the end object to reveal.
    /// </summary>
    int CurEndID;
    /// <summary>
    /// InitDragFunction adds one to TotalDragItems and RemainingItems per item on each call, so
    /// calling it twice doubles them.
    /// </summary>
    public int TotalDragItems = 0;
    public int CompletedItems = 0;
    public int RemainingItems = 0;
    public int curStep;
    public int prevStep;
    /// <summary>
    /// At 1, the first accepted drop in freeze mode sets isFreeze, and nothing in this class clears
    /// it again.
    /// </summary>
    int freezeCount = 1;
    int curFreezeCount;
    public int handStartObj;
    public bool DragOnStart = true;    
    public bool EndObjectVisible = true;
    public bool hideEndObjects = true;
    public bool isFreeze = false;
    public bool isFreezeMode;
    public bool isFirst;
    public bool isSelfOff;
    public bool ReverseOpen;
    public bool TutorialMode = true;

    Transform tempParent;
    int tempIndx;
    
    void Start ()
    {
        preSetMethods();
    }

    void preSetMethods() {

        // Items are taken from DragObjectParent's children by index, so their hierarchy order sets
        // their numbering and step.
        DragObjects = new GameObject[DragObjectParent.Length()];
        for (int m = 0; m < DragObjectParent.Length(); m++) {
            DragObjects[m] = DragObjectParent.transform.GetChild(m).gameObject;
        }

        DragEndObjects = new GameObject[DragEndObjectParent.Length()];
        for (int n = 0; n < DragEndObjectParent.Length(); n++)
        {
            DragEndObjects[n] = DragEndObjectParent.transform.GetChild(n).gameObject;
        }
        
        // Dustbins are counted first because DragHit's size must be known before the second pass
        // fills it.
        int count = 0;
        for (int m = 0; m < transform.childCount; m++)
        {
            string str = transform.GetChild(m).gameObject.name;
            if (str == "Dustbin")
            {
                count++;
            }
        }

        DragHit = new GameObject[count];

        dustbinMovePoses = new GameObject[2];

        // If child names repeat, the last matching child wins for each move position.
        int indx = 0;
        for (int m = 0; m < transform.childCount; m++)
        {
            string str = transform.GetChild(m).gameObject.name;
            if (str == "Dustbin")
            {
                DragHit[indx] = transform.GetChild(m).gameObject;
                indx++;
            }
            if (str == "DustBinOutPos")
            {
                dustbinMovePoses[0] = transform.GetChild(m).gameObject;
            }
            if (str == "DustBinInPos")
            {
                dustbinMovePoses[1] = transform.GetChild(m).gameObject;
            }
        }

        // Needs at least one Dustbin child. Only the first dustbin's Lid is found, and a later
        // child also named Lid replaces an earlier one.
        for (int m = 0; m < DragHit[0].Length(); m++)
        {
            string str = DragHit[0].transform.GetChild(m).gameObject.name;
            if (str == "Lid")
            {
                DustbinLid = DragHit[0].transform.GetChild(m).gameObject;
            }
        }

        if (ItemSeparator.Length <= 0) {
            ItemSeparator = new string[1];
            ItemSeparator[0] = DragObjects.Length.ToString();
        }

        startSetup();
    }

    void startSetup() {
        
        for (int s = 0; s < DragObjects.Length; s++)
        {
            checkCanvasGroup(DragObjects[s]);
            DragObjects[s].EnableDrag(false);
        }

        if (hideEndObjects) {
            for (int i = 0; i < DragEndObjects.Length; i++)
            {
                DragEndObjects[i].SetActive(false);
            }
        }
        
        tempArr = new int[ItemSeparator.Length];

        for (int n = 0; n < tempArr.Length; n++)
        {
            tempArr[n] = int.Parse(ItemSeparator[n]);            
        }
        
        // Items are named "DragObjects-step-index". With separators {3,2}, items 0-2 get step 0
        // and items 3-4 get step 1. A step with zero items is skipped.
        for (int i = 0; i < DragObjects.Length; i++)
        {
            // prevStep becomes the sum of the counts before curStep; with separators {3,2} at step
            // 1 it is 3, so items below 3+2=5 stay in step 1.
            if (curStep - 1 >= 0)
            {
                prevStep = 0;
                for (int t = 0; t < curStep; t++)
                {
                    prevStep += tempArr[t];
                }
            }

            if (i < tempArr[curStep] + prevStep)
            {
                DragObjects[i].name = "DragObjects-" + curStep + "-"+i;
            }
            else
            {
                // Moves at least one step, then past any step whose count is zero. With {2,0,1},
                // item 2 fails 2 < 2+0 and jumps past step 1 to step 2. The counts must add up to
                // at least the item count, or curStep runs past tempArr.
                do curStep++; while (tempArr[curStep] == 0);
                DragObjects[i].name = "DragObjects-" + curStep + "-" + i;
            }
        }
       
        for (int i = 0; i < DragHit.Length; i++)
        {
            DragHit[i].name = i.ToString();
        }
        
        if (DragOnStart)
        {
            InitDragFunction();
        }
    }

    /// <summary>
    /// startSetup calls this only when DragOnStart is set; otherwise items stay non-draggable until
    /// another caller runs it.
    /// </summary>
    public void InitDragFunction()
    {
        for (int n = 0; n < DragObjects.Length; n++)
        {
            DragObjects[n].EnableDrag(true);
            TotalDragItems++;
            RemainingItems++;
        }

        if (TutorialMode)
        {
            // handStartObj must be a valid index into DragObjects; the hand points from that item
            // to the first dustbin.
            if (HandArrow != null)
                HandArrow.arrowhandAnim(DragObjects[handStartObj], DragHit[0], 1.0f);
            else
                ErrorThrow("Hand Pointer Missing");

            if (dragPopup != null)
                dragPopup.SetActive(true);
        }       

        if (isStartMove)         
            DragHit[0].moveTo(dustbinMovePoses[0], dustbinMovePoses[1], 1.0f);

        // With five items the counter starts as "0 / 5".
        if (dragCountText != null)
            dragCountText.text = CompletedItems + " / " + DragObjects.Length;       
    }
    
    /// <summary>
    /// Does nothing while isFreeze is set. Splitting the name on '-' gives {"DragObjects", step,
    /// index}, so "DragObjects-1-4" sets curDragID to 1 and CurEndID to 4.
    /// </summary>
    public void beginDragItems(GameObject obj)
    {

        if (!isFreeze)
        {
            if (TutorialMode)
                if (HandArrow != null)
                    HandArrow.HideHand();

            if (DragObjects.Length > 0)
            {
                curObj = obj;
                string[] splitArr = obj.name.Split(new char[] { '-' });
                curDragID = int.Parse(splitArr[1]);
                CurEndID = int.Parse(splitArr[2]);
                // The start position is kept so EndDragItems can return the item there.
                Pos = curObj.GetPosition();
            }
            else
                ErrorThrow("Drag Object Not Set");

            // The parent and sibling index are saved before the item moves to OuterParent, so the
            // item is later restored to its scene parent.
            tempParent = curObj.transform.parent;
            tempIndx = curObj.transform.GetSiblingIndex();
            if (OuterParent != null)
                curObj.transform.SetParent(OuterParent.transform);
        }
    }

    /// <summary>
    /// With CanLidAnimMode, the first dustbin's lid turns to -40 degrees on Z (40 with ReverseOpen)
    /// while the item is under 3 units away, and back to 0 otherwise. This is the same 3-unit limit
    /// EndDragItems uses to accept a drop.
    /// </summary>
    public void onDragItems()
    {
        if (!isFreeze)
        {
            if (DragObjects.Length > 0)
            {                
                curObj.getMousePosition();

                if (CanLidAnimMode)
                {
                    float dist = curObj.getDistance(DragHit[0]);

                    if (dist < 3.0f) {
                        if (ReverseOpen)
                            DustbinLid.RotateToZ(DustbinLid, 40.0f, 1.0f);
                        else
                            DustbinLid.RotateToZ(DustbinLid, -40.0f, 1.0f);
                    }
                    else
                        DustbinLid.RotateToZ(DustbinLid, 0.0f, 1.0f);
                }
            }
        }
    }
    
    /// <summary>
    /// The loop stops at the first dustbin that is under 3 units away and has an index equal to the
    /// item's step, so one drop is counted at most once.
    /// </summary>
    public void EndDragItems()
    {
        if (!isFreeze) {            
            if (DragHit.Length > 0)
            {
                for (int n = 0; n < DragHit.Length; n++)
                {                    
                    float distance = curObj.getDistance(DragHit[n]);
                    
                    if (distance < 3.0f && (curDragID == int.Parse(DragHit[n].name) ))
                    {
                        if (CanLidAnimMode)
                            DustbinLid.RotateToZ(DustbinLid, 0.0f, 1.0f);

                        // The star burst is placed on the item before the item is hidden.
                        if (StarParticle != null) {
                            StarParticle.gameObject.SetPosition(curObj);                            
                            StarParticle.Play();
                        }
                        else
                            ErrorThrow("Star Particle Not Set");                        

                        curObj.SetActive(false);

                        // In freeze mode, drops are counted and every freezeCount-th accepted drop
                        // blocks all further drag input.
                        if (isFreezeMode)
                        {
                            curFreezeCount++;
                            if (curFreezeCount >= freezeCount) {
                                curFreezeCount = 0;
                                isFreeze = true;
                            }
                        }

                        if (dragPopup != null)
                            dragPopup.SetActive(false);

                        if (EndObjectVisible)
                        {
                            // CurEndID must be below DragEndObjects.Length for the end object to
                            // be shown.
                            if (DragEndObjects.Length > CurEndID)
                            {
                                DragEndObjects[CurEndID].SetActive(true);
                                curEndObj = DragEndObjects[CurEndID];
                            }
                            else
                                ErrorThrow("Drag End Item Not Set");

                            // For the Fridge level in CustomEndMode, the revealed end object's
                            // Image is set to opaque white.
                            if (CustomEndMode && LevelName == "Fridge")
                            {
                                curEndObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            }
                        } 
                        
                        SettingsManager.Instance.RevealSnd();
                        
                        CompletedItems++;
                        
                        if (dragCountText != null)
                            dragCountText.text = CompletedItems + " / " + DragObjects.Length;

                        RemainingItems--;
                        break;
                    }
                }
                // Runs after every drop, whether it was accepted or not.
                checkDragItemEnd();
            }
            else
                ErrorThrow("Drag Hit Object Not Set");

            // The item always returns to its saved position, parent and sibling index, even when
            // it was accepted and hidden, so a missed drop snaps back.
            if (DragObjects.Length > 0)
            {
                if (InnerParent != null)                
                    curObj.transform.SetParent(InnerParent.transform);
                
                curObj.resetObjPos(Pos, false);                
                curObj.transform.SetParent(tempParent);
                curObj.transform.SetSiblingIndex(tempIndx);
            }            
        }
    }

    void checkDragItemEnd()
    {        
        if (DragObjects.Length > 0) {
            // The game finishes when CompletedItems reaches the item count. ErrorThrow only writes
            // this message to the log.
            if (CompletedItems >= DragObjects.Length)
            {
                ErrorThrow("DRAG AND DROP FINISHED");

                // The first dustbin moves from the in position back to the out position, then
                // selfOFF is called on this object.
                if (isEndMove)
                    DragHit[0].moveTo(dustbinMovePoses[1], dustbinMovePoses[0], 1.0f, gameObject, "selfOFF");

                // GetPersistentEventCount counts only listeners set in the Inspector, so listeners
                // added only with AddListener never trigger this block. Drag is disabled, and the
                // object is optionally hidden, before the listeners run.
                if (onCompleteDrag.GetPersistentEventCount() > 0)
                {
                    gameObject.EnableDrag(false);
                    if (isLastHide)
                        gameObject.SetActive(false);
                    onCompleteDrag.Invoke();
                }
            }
        }
    }

    public void selfOFF()
    {
        if (isSelfOff)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds a CanvasGroup only when none exists, so each item ends up with exactly one.
    /// </summary>
    void checkCanvasGroup(GameObject obj) {
        if (obj.GetComponent<CanvasGroup>() == null)
        {
            obj.AddComponent<CanvasGroup>();
        }
    }

    /// <summary>
    /// Only logs through Debug.Log; it neither throws nor stops the caller.
    /// </summary>
    void ErrorThrow(string str){
        Debug.Log(str);
    }
}
