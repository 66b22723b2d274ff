using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DragAndDropManager : MonoBehaviour {

    public bool DragOnStart = true; //if selected all items drag while game level start
    //if not we may drag dynamically by call InitDragFunction() from Unity events.

    public bool EndObjectVisible = true; //while DandD completed display end object like  food etc...

    public bool hideEndObjects = true;

    public bool TutorialMode = true; //need hand arrow animation? if selected all GameObjects are required( HandArrow, DragObjects, DragHit, etc...)

    private SettingsManager settingMngr;

    public GameObject[] DragObjects; //GameObjects are dragged
    public GameObject[] DragHit; //hit object is where the drag object will drop
    public GameObject[] DragEndObjects; //end object visible which it currently drops
    public GameObject[] Clips;
    public GameObject[] dustbinMovePoses;
    public GameObject curObj; //recenty draged GameObject
    public GameObject HandArrow; //hand arrow for tutorial mode
    public GameObject runObj;
    public GameObject dragPopup; //Displays once we start drag game...
    public GameObject OuterParent; //parent of the drag object while dragging
    public GameObject InnerParent; //while dragging game will drop, from outer parent to inner
    public static GameObject curEndObj;

    public Text dragCountText; //Show currently drop GameObjects like 1/5

    public string LevelName;
    public string[] ItemSeparator; //if we drag items randomly ItemSeparator will break down to drag steps

    public ParticleSystem StarParticle; //while drag end drop this particle effect

    public bool CustomEndMode;
    public bool isStartMove; //drop point move start...
    public bool isEndMove; //drop point move end...
    public bool isLastHide;
    public bool isFreeze; //after drop current objects Drag Controls will be freeze.
    public bool isFreezeMode; //if selected controls will freeze after dragging object stop.
    public bool isFirst;
    public bool Isonebyone; //drag objects must be dropped in order

    public int[] tempArr;
    public int[] tempArr2;
    public int TotalDragItems; //drag items total count
    public int CompletedItems; //dragged item until success
    public int RemainingItems;
    public int curStep;
    public int prevStep;
    public int handStartObj;
    int curFreezeCount;

    public UnityEvent onCompleteDrag;

    int freezeCount = 1;
    int curDragID;
    int CurEndID;
    Vector3 Pos;

    bool[] isPlaced;

    /// <summary>
    /// startSetup is invoked by name after one second; renaming the method breaks the delayed
    /// setup.
    /// </summary>
    void Start() {
        // Indexed by CurEndID, the drag object's index parsed from its name, not by hit index.
        isPlaced = new bool[DragObjects.Length];
        settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        Invoke("startSetup", 1);
    }

    void startSetup() {
        for (int i = 0; i < DragObjects.Length; i++) {
            checkCanvasGroup(DragObjects[i]);
            DragObjects[i].EnableDrag(false);
        }

        if (hideEndObjects) {
            for (int i = 0; i < DragEndObjects.Length; i++) {
                DragEndObjects[i].SetActive(false);
            }
        }

        // Each ItemSeparator entry is the count of drag objects in one step. A non-numeric entry
        // makes int.Parse throw.
        tempArr = new int[ItemSeparator.Length];
        for (int i = 0; i < tempArr.Length; i++) {
            tempArr[i] = int.Parse(ItemSeparator[i]);
        }

        // Names each object "DragObjects-step-index". With ItemSeparator {"2","3"}, objects 0-1
        // get step 0 and 2-4 get step 1, e.g. "DragObjects-1-2". The counts must add up to at
        // least DragObjects.Length, or tempArr[curStep] runs past the end.
        for (int i = 0; i < DragObjects.Length; i++) {

            // prevStep is the sum of the counts of all steps before curStep, i.e. the first index
            // of the current step.
            if (curStep - 1 >= 0) {
                prevStep = 0;
                for (int j = 0; j < curStep; j++) {
                    prevStep += tempArr[j];
                }
            }

            if (i < (tempArr[curStep] + prevStep)) {
                DragObjects[i].name = "DragObjects-" + curStep + "-" + i;
            } else {
                do curStep += 1; while (tempArr[curStep] == 0);
                DragObjects[i].name = "DragObjects-" + curStep + "-" + i;
            }
        }

        // A hit object's name is its index, so hit i accepts only the drag objects of step i.
        for (int i = 0; i < DragHit.Length; i++) {
            DragHit[i].name = i + "";
        }

        if (DragOnStart) {
            InitDragFunction();
        }
    }

    /// <summary>
    /// Each call adds DragObjects.Length to TotalDragItems and RemainingItems again.
    /// </summary>
    public void InitDragFunction() {
        gameObject.SetActive(true);
        for (int i = 0; i < DragObjects.Length; i++) {
            DragObjects[i].EnableDrag(true);
            TotalDragItems++;
            RemainingItems++;
        }

        if (TutorialMode) {
            if (HandArrow != null) {
                // handStartObj indexes both DragObjects and DragHit.
                HandArrow.arrowhandAnim(DragObjects[handStartObj], DragHit[handStartObj], 1);
            } else {
                ErrorThrow("Hand Pointer Missing");
            }

            if (dragPopup != null) {
                dragPopup.SetActive(true);
            }
        }

        // Needs at least two dustbinMovePoses. The end move at checkDragItemEnd goes the opposite
        // way.
        if (isStartMove) {
            DragHit[0].moveTo(dustbinMovePoses[0], dustbinMovePoses[1], 1);
        }
    }

    public void beginDragItems(GameObject obj) {
        if (!isFreeze) {
            if (TutorialMode && HandArrow != null) {
                HandArrow.HideHand();
            }
            if (DragObjects.Length > 0) {
                curObj = obj;
                // Depends on the name format written in startSetup. splitArr[1] is the step and
                // splitArr[2] the object index.
                string[] splitArr = obj.name.Split(new char[] { '-' }); //DragObjects-step-id
                curDragID = int.Parse(splitArr[1]);
                CurEndID = int.Parse(splitArr[2]);
                // Start position kept so the object can snap back on release.
                Pos = curObj.GetPosition();
                if (OuterParent != null) {
                    curObj.transform.SetParent(OuterParent.transform);
                }
            } else {
                ErrorThrow("Drag Object Not Set");
            }
        }
    }

    public void onDragItems() {
        if (!isFreeze && DragObjects.Length > 0) {
            curObj.getMousePosition();
        }
    }

    public void EndDragItems() {

        if (!isFreeze) {
            if (DragHit.Length > 0) {
                for (int i = 0; i < DragHit.Length; i++) {
                    float dist = curObj.getDistance(DragHit[i]);
                    // A drop counts only within distance 3 of the hit whose index equals the
                    // object's step.
                    if (dist < 3 && curDragID == int.Parse(DragHit[i].name)) {

                        // Object n is sent back until object n-1 is placed; object 0 is never
                        // blocked.
                        if (Isonebyone) { // check DragObjects one by one to DragHit objects one by one position like CurrentDragEndObjectPos + 1....
                            int prevE = CurEndID - 1;
                            if (prevE >= 0 && !isPlaced[prevE]) {
                                if (DragObjects.Length > 0) {
                                    if (InnerParent != null) {
                                        curObj.transform.SetParent(InnerParent.transform);
                                    }
                                    curObj.SetPosition(Pos);
                                }
                                return; //not in order, object goes back
                            }
                        }

                        curObj.SetActive(false);
                        isPlaced[CurEndID] = true;

                        // freezeCount is 1, so the first successful drop freezes dragging.
                        // isFreeze is never cleared in this class.
                        if (isFreezeMode) {
                            curFreezeCount += 1;
                            if (curFreezeCount >= freezeCount) {
                                curFreezeCount = 0;
                                isFreeze = true;
                            }
                        }

                        if (dragPopup != null) {
                            dragPopup.SetActive(false);
                        }

                        if (EndObjectVisible) {
                            if (DragEndObjects.Length > CurEndID) {
                                DragEndObjects[CurEndID].SetActive(true);
                                curEndObj = DragEndObjects[CurEndID];
                                if (StarParticle != null) {
                                    StarParticle.gameObject.SetPosition(curObj);
                                    StarParticle.Play();
                                } else {
                                    ErrorThrow("Star Particle Not Set");
                                }
                            } else {
                                ErrorThrow("Drag End Item Not Set");
                            }
                            // On the Fridge level the end object's tint is reset to opaque white.
                            if (CustomEndMode && LevelName == "Fridge") {
                                curEndObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            }
                        }

                        // The counter text shows completed over total drag objects, e.g. "2/5".
                        CompletedItems += 1;
                        if (dragCountText != null) {
                            dragCountText.text = CompletedItems + "/" + DragObjects.Length;
                        }
                        RemainingItems -= 1;
                        break;
                    }
                }
                // Runs after every release, matched or not.
                checkDragItemEnd();
            } else {
                ErrorThrow("Drag Hit Object Not Set");
            }

            // Runs for misses and matches alike: the object goes back under InnerParent at its
            // start position. A dropped one is already hidden.
            if (DragObjects.Length > 0) {
                if (InnerParent != null) {
                    curObj.transform.SetParent(InnerParent.transform);
                }
                curObj.SetPosition(Pos);
            }
        }
    }

    void checkDragItemEnd() {
        if (DragObjects.Length > 0 && CompletedItems >= DragObjects.Length) {
            ErrorThrow("DRAG AND DROP FINISHED");
            // Disabling, hiding and the end move happen only when onCompleteDrag has inspector
            // listeners.
            if (onCompleteDrag.GetPersistentEventCount() > 0) {
                gameObject.EnableDrag(false);
                if (isLastHide) {
                    gameObject.SetActive(false);
                }
                onCompleteDrag.Invoke();
                if (isEndMove) {
                    DragHit[0].moveTo(dustbinMovePoses[1], dustbinMovePoses[0], 1);
                }
            }
        }
    }

    /// <summary>
    /// Adds a CanvasGroup only when none exists.
    /// </summary>
    void checkCanvasGroup(GameObject obj) {
        if (obj.GetComponent<CanvasGroup>() == null) {
            obj.AddComponent<CanvasGroup>();
        }
    }

    /// <summary>
    /// Only logs; execution goes on after the message.
    /// </summary>
    void ErrorThrow(string str) {
        Debug.Log(str);
    }
}
