/*
 * Runs a pick-and-place step: one tool is dragged over loose items, picks up the first active one
 * its hit object comes near, and drops it on a target to reveal a filled end item. StartDragTool
 * must run before any drag, because it finds the settings manager, stores the tool's rest position
 * and allocates isPlaced. The drag handlers share curObj, hitObj, pos, curSpr and isCatched.
 * HitActivity counts placements until every end item is filled, then raises OnComplete.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DragToolManager : MonoBehaviour {

    public GameObject arrow;
    public GameObject hand;
    public GameObject nextBtn;
    public GameObject moreBtn;
    public GameObject hAd;
    public GameObject loadingBar;
    public GameObject bar;
    public GameObject dropPos;
    public GameObject moveObj;
    public GameObject toolObj;
    public GameObject toolHitObj;


    public ParticleSystem rewP;

    public Text countTxt;

    public bool isDefaultStart;

    public bool isFirstMove;
    public bool isLastMove;
    public bool isLastHide;
    public bool isIndividualEndHitMode;
    /// <summary>
    /// Both are compared with a strict less-than against distances measured from toolHitObj:
    /// pickHitValue to items, dropHitHitValue to dropPos or to end items.
    /// </summary>
    public float pickHitValue;
    public float dropHitHitValue;

    public GameObject[] items; // not kept inside Pan, but they are draggable
    public GameObject[] endItems;
    /// <summary>
    /// The start and completion moves read movePoses[0] and movePoses[1], so two entries are needed
    /// when isFirstMove or isLastMove is set.
    /// </summary>
    public GameObject[] movePoses;

    public UnityEvent OnComplete;

    int curStep;
    int totalCount;
    float dist;

    Vector3 toolstartPos;

    /// <summary>
    /// isCatched holds from a pick until a successful drop and blocks further picks meanwhile;
    /// isFirst limits the hand hint toward dropPos to the first pick.
    /// </summary>
    public bool isCatched;
    public bool isFirst;

    Vector3 pos;
    Sprite curSpr;
    bool[] isPlaced;

    GameObject curObj;
    GameObject hitObj;
    SettingsManager settingsMngr;


	// Use this for initialization
	void Start () {

        totalCount = items.Length;

		if (isDefaultStart == true)
		{
            if (isFirstMove) moveObj.moveTo(movePoses[0],movePoses[1],1,gameObject, "StartDragTool");
			else StartDragTool();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

       
    public void StartDragTool()
    {
        print("pp");
        // Found by the object name "SettingPanel"; ToolDrag, PlayReveal and LevelFinished1 use it,
        // so they depend on this call having run.
        settingsMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        toolstartPos = toolObj.transform.localPosition;
        toolObj.SetActive(true);
        toolObj.VisibleObj(true);
        hand.arrowhandAnim(toolObj, items[0], 1);

        if (isIndividualEndHitMode == true)
        {
            isPlaced = new bool[endItems.Length];
        }

        UpdateCountTxt();
    }

    void UpdateCountTxt()
    {
        if (countTxt != null)
        {
            // Shows placements against items.Length, e.g. "1/3"; completion is checked against
            // endItems.Length instead.
            countTxt.text = curStep + "/" + totalCount;
        }
    }

    public void ToolBeginDrag()
    {
        hand.SetActive(false);
        curObj = toolObj;
        hitObj = toolHitObj;
        pos = curObj.transform.position;
    }

    public void ToolDrag()
    {
        curObj.getMousePosition();

        if (isCatched == false)
        {
            // Stops at the first active item within range, so one drag picks at most one item.
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].activeSelf == true)
                {
                    dist = hitObj.getDistance(items[i]);

                    if (dist < pickHitValue)
                    {
                        isCatched = true;

                        if (isFirst == false)
                        {
                            isFirst = true;
                            hand.arrowhandAnim(items[i], dropPos, 1);
                        }

                        // The item is hidden and its sprite, rotation and scale are copied onto
                        // the hit object, so the tool looks like it carries it; pos now holds the
                        // item's position, which is where the tool goes back if the drop misses.
                        curSpr = items[i].GetSprite();
                        pos = items[i].transform.position;
                        items[i].SetActive(false);
                        hitObj.SetSprite(curSpr, 100, true);
                        hitObj.SetRotation(items[i]);
                        hitObj.SetScale(items[i]);
                        hitObj.SetActive(true);
                        settingsMngr.DropSnd();
                        break;
                    }
                    
                }

            }
        }
    }

    public void ToolEndDrag()
    {
        if (isCatched == true)
        {
            if (isIndividualEndHitMode == true)
            {

                bool hasBeenPlaced = false;

                // Fills the first empty end item in range, skipping a filled one that is also in
                // range. If none qualifies, the tool returns to pos and the item stays caught.
                for (int i = 0; i < endItems.Length; i++)
                {
                    dist = hitObj.getDistance(endItems[i]);
                    if (dist < dropHitHitValue)
                    {
                        if (isPlaced[i] == false)
                        {
                            hasBeenPlaced = true; 
                            isPlaced[i] = true;
                            endItems[i].SetSprite(curSpr, 100, true);
                            endItems[i].SetActive(true);
                            PlayReveal(endItems[i]);
                            HitActivity();
                            break;
                        }
                       
                    }

                }

                if (hasBeenPlaced == false)
                {
                    curObj.SetPosition(pos);

                }

            }

            else
            {
                dist = hitObj.getDistance(dropPos);

                if (dist < dropHitHitValue)
                {
                    // Fills end items strictly in order, whichever item was picked.
                    endItems[curStep].SetSprite(curSpr, 100, true);
                    endItems[curStep].SetActive(true);
                    PlayReveal(endItems[curStep]);
                    HitActivity();
                }

                else
                {
                    curObj.SetPosition(pos);
                }
            }


        }

        else
        {
            curObj.SetPosition(pos);
        } 
    }

    void HitActivity()
    {
        hand.SetActive(false);
        isCatched = false;
        curObj.transform.localPosition = toolstartPos;
        hitObj.SetActive(false);
        curStep++;
        UpdateCountTxt();

        // Example: with three end items the third drop makes curStep 3 and the text reads "3/3";
        // curStep then resets to 0 and the tool is disabled and hidden.
        if (curStep >= endItems.Length)
        {
            print("Success");
            curStep = 0;
            curObj.EnableDrag(false);
            curObj.SetActive(false);

            if (isLastMove == true)
            {
                moveObj.moveTo(movePoses[1], movePoses[0],1,gameObject, "DoInvoke");
            }

            else
            {
                DoInvoke();
            }


        }
    }

    void DoInvoke()
    {
        // Hides this object before OnComplete listeners run.
        if (isLastHide == true)
        {
            gameObject.SetActive(false);
        }
        OnComplete.Invoke();
    }

    void PlayReveal(GameObject obj)
    {
        settingsMngr.RevealSnd();
        rewP.gameObject.SetPosition(obj);
        rewP.Play();
    }

    public void DishCooked()
    {
        print("Dish Cooked");
    }

    //-------
    public void LevelFinished1()
    {
        nextBtn.SetActive(true);
        settingsMngr.LevelFinishSnd();

        if (hAd != null)
        {
            hAd.SetActive(true);
        }


        moreBtn.SetActive(true);
       
       
        
    }
}
