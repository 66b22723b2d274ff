using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A single draggable tool. Dropping it closer than hitValue to endObj reveals endObj, and
/// OnComplete fires after the optional hide or slide-out. Any other drop sends it back to its start
/// spot.
/// </summary>
public class DragToolControl : MonoBehaviour {

    public int soundIndex;
    public int dragId; // drag id to choose right source object

    public float hitValue;
    public float startRotateZ; // for hold tool, set rotation value

    public bool defaultStart;  // Start tool without being called by other events else call "StartTool"
    public bool isLastHide; // hide last obj 
    public bool isFirstMove;
    public bool isLastMove;
    public bool isDrop; // play drop sound
    public bool hasNotPanel;

    public GameObject toolHit; // if not assigned, then draggable obj is tool hit obj too

    public GameObject endObj; // clear place holder
    public GameObject animator; // tool particle
    public GameObject myPopup; // optional popup
    public GameObject startPos; //tool start pos for animation
    public ParticleSystem rewP; // reveal particle
    public GameObject arrow;
    public GameObject hand;
    public GameObject nextBtn;
    public GameObject moreBtn;
    public GameObject doneBtn; // replace nextBtn after finished
    public GameObject hAd;
    public GameObject bg;

    public Transform dragParent; // assign for draging obj sortingOrder adjustment
    public Sprite dragSpr; // drag sprite is draging else display current sprite

    public UnityEvent OnComplete;

    int childIndex; //temp sibling index container
    float dist;
    bool isDragStart; // active event while dragging
    Vector3 Pos; // container for saving initial position
    Sprite mySpr;
    Transform tempParent;
    GameObject curObj;
    GameObject curHitObj;

    private void Start()
    {
        curObj = gameObject;

        // Pos is captured once, here. A missed drop always snaps back to this world position, so
        // moving the tool after Start without updating Pos sends it back to the old spot.
        Pos = curObj.transform.position;


        // If tool hit not assigned then tool hit becomes curObj

        if (toolHit != null)
        {

            curHitObj = toolHit;
        }

        else
        {

            // The hit test measures from curHitObj. An offset toolHit lets the tip of the tool
            // count instead of the dragged object's pivot.
            curHitObj = curObj;
        }
        
        // ------------------------

		curObj.EnableDrag(false);


        // If defaultStart activated then show myPopup and set tool active else if not defaultStart then call "ShowTool" function manualy

        if (defaultStart == true)
        {
			
        if (isFirstMove == true)
		{
            // With a panel, the parent slides in instead of the tool. "StartTool" is called by
            // name when the move ends, so renaming that method breaks the callback.
            if(!hasNotPanel) gameObject.transform.parent.gameObject.moveFromEffect(startPos, iTween.EaseType.easeOutBack, 1,gameObject, "StartTool");
            else gameObject.moveFromEffect(startPos, iTween.EaseType.easeOutBack, 1,gameObject, "StartTool");
		}

		else
		{
			StartTool();	
		}
		
        }
    }

    private void Update()
    {

    }

    //------------------------
    // Called By myPopup Btn's Button
    public void StartTool()
    {                      
        

        if (myPopup != null)
        {
            myPopup.SetActive(true);
        }

        else  // If not need show myPopup then direct show tool 
        {
            ShowTool();
        }

    }

    //--------------------------
    // Call by Btn's Button if MyPopup needed else Default Start true
    public void ShowTool()
    {
        gameObject.SetActive(true); // Do not use curObj instead of gameObject as sometimes curObj may not called until first initialzing time

        if (defaultStart == true && isFirstMove == false)
        {
            gameObject.popUp(0, gameObject.GetScale().x, 1);
        }

        gameObject.VisibleObj(true);
        // isDragStart gates BeginDrag, onDrag and EndDrag. Drag events are ignored until ShowTool
        // has run.
        isDragStart = true;      
        

        if(endObj != null && hand != null) hand.arrowhandAnim(gameObject, endObj, 1);
    }


    public void BeginDrag()
    {

        if (isDragStart == true)
        {

            if(hand!=null) hand.HideHand();

            curObj.SetRotation(0,0,startRotateZ);

            if (dragSpr != null)
            {
                mySpr = curObj.GetSprite();
                curObj.SetSprite(dragSpr, 100, true);
            }

            if (animator != null)
            {
                animator.EnableAnimation(true);
            }

            if (dragParent != null)
            {
                // The sibling index is saved before reparenting so EndDrag can put the tool back
                // in the same draw order.
                childIndex = curObj.transform.GetSiblingIndex();
                tempParent = curObj.transform.parent;
                curObj.transform.SetParent(dragParent);
            }
        }
    }

    public void onDrag()
    {
        if (isDragStart == true)
        {
            curObj.getMousePosition();
        }
    }

    public void EndDrag()
    {
		if (isDragStart == true)
        {

            if (dragParent != null)
            {
                curObj.transform.SetParent(tempParent);
                curObj.transform.SetSiblingIndex(childIndex);
            }

            dist = curHitObj.getDistance(endObj);

            // The comparison is strict: a distance equal to hitValue is a miss, and a hitValue of
            // 0 never hits.
            if (dist < hitValue)
            {
                curObj.SetActive(false);
                endObj.SetActive(true);

                CommonStep();

                // CommonStep has already played the drop sound. isDrop skips the reveal sound and
                // particle.
                if (isDrop == true)
                {
	                SettingsManager.Instance.DropSnd();
                }
                else
                {
                   PlayReveal(endObj);
                }

            }

            else
            {

				if (dragSpr != null)
                {
                    // mySpr is only set when dragSpr was assigned in BeginDrag, so the restore
                    // uses the same condition.
                    curObj.SetSprite(mySpr, 100, true);
                }

                curObj.transform.position = Pos;
            }

            if (animator != null)
            {              
                animator.EnableAnimation(false);
            }

            curObj.SetRotation(0, 0, 0);

        }
    }

    void PlayReveal(GameObject obj)
    {
       SettingsManager.Instance.RevealSnd();

        if (rewP != null)
        {
            rewP.gameObject.SetPosition(obj);
            rewP.Play();
        }
    }

    //------------------------  
    void CommonStep()
    {
		SettingsManager.Instance.DropSnd();
		// Drag is disabled before any slide-out, so the tool cannot be grabbed again while it
		// leaves.
		curObj.EnableDrag(false);

        if (isLastHide == true)
        {           
            if (isLastMove == true)
            {
                // "DoInvoke" runs when the iTween move ends, so OnComplete waits for the slide to
                // finish.
                if(!hasNotPanel) gameObject.moveToEffect(gameObject.transform.parent.gameObject, startPos, iTween.EaseType.easeInBack, 1, gameObject, "DoInvoke");
                else gameObject.moveToEffect(gameObject, startPos, iTween.EaseType.easeInBack, 1, gameObject, "DoInvoke");
            }
            else
            {
                gameObject.SetActive(false);
                DoInvoke();
            }


        }
        else
        {
            DoInvoke();
        }

        
    }

    void DoInvoke()
    {
		// The tool is hidden after any slide-out and before the listeners run.
		if (isLastHide == true)
        {
            curObj.SetActive(false);
        }

        OnComplete.Invoke();
    }

    // Add sounds
    void setSounds()
    {
        SettingsManager.Instance.PlayAtOnce(soundIndex);
    }

    //-------
    public void LevelFinished1()
    {
        // nextBtn and moreBtn must be assigned. hAd is optional.
        nextBtn.SetActive(true);
        SettingsManager.Instance.LevelFinishSnd();
        if(hAd!=null) hAd.SetActive(true);
        moreBtn.SetActive(true);
    }




}
