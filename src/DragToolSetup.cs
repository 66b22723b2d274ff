/*
 * Lets the player drag several pieces, each onto its own target, pairing pieces and targets by
 * array index. Start renames every entry in dragObjs to its index so BeginDrag can recover it with
 * int.Parse. ShowTool enables dragging and sets isDragStart, without which the drag handlers do
 * nothing. BeginDrag shows the matching end object at reduced alpha as a guide, EndDrag either
 * fills it or hides it again, and CommonStep counts drops until every end object is filled, then
 * raises OnComplete.
 */
using UnityEngine;
using UnityEngine.Events;

public class DragToolSetup : MonoBehaviour {

    public int soundIndex;
    public int dragId; // drag id to choose right source object

    public float hitValue;
    public float startRotateZ; // for hold tool, set rotation value

    public bool defaultStart;  // Start tool without being called by other events else call "StartTool"
    public bool isLastHide; // hide last obj 
    public bool isFirstMove;
    public bool isLastMove;
            
    public bool isRuntimeSprChange;
    public bool ispopUp;


    public GameObject arrow;
    public GameObject hand;
    public GameObject nextBtn;
    public GameObject moreBtn;
    public GameObject doneBtn; // replace nextBtn after finished
    public GameObject hAd;
    public GameObject panel;
   
    public GameObject myPopup; // optional popup
    public GameObject startPos; //tool start pos for animation
    public ParticleSystem rewP; // reveal particle
    public Transform dragParent; // assign for draging obj sortingOrder adjustment
    

    /// <summary>
    /// dragSprs, dragHitObjs, animators and gridObjs are indexed by a piece's index, so each
    /// non-empty one needs an entry for every piece; null entries in dragSprs and animators are
    /// skipped, and in dragHitObjs they fall back to the piece itself.
    /// </summary>
    public Sprite[] dragSprs; // drag sprite is draging else display current sprite

    public GameObject[] dragObjs;
    public GameObject[] dragHitObjs; // if not assigned, then draggable obj is tool hit obj too
    public GameObject[] endObjs;
    public GameObject[] animators; // tool particle
    public GameObject[] gridObjs; // cell replace

    

    public UnityEvent OnComplete;

    public int childIndex; //temp sibling index container
    /// <summary>
    /// Index of the piece being dragged, parsed from its name.
    /// </summary>
    public int curId;

    /// <summary>
    /// Successful drops so far; completion fires when it reaches endObjs.Length.
    /// </summary>
    public int count;

    float dist;
    bool isDragStart; // active event while dragging
    Vector3 Pos; // container for saving initial position
    Sprite mySpr;
    Transform tempParent;
    GameObject curObj;
    GameObject curHitObj;

    private void Start()
    {

        ChangeSpr();
        onNameChange();

        gameObject.EnableDrag(false);


        // If defaultStart activated then show myPopup and set tool active else if not defaultStart then call "ShowTool" function manualy

        if (defaultStart == true)
        {

            if (isFirstMove == true)
            {
                if (panel != null) panel.moveFromEffect(startPos, iTween.EaseType.easeOutBack, 1, gameObject, "StartTool");
                else gameObject.moveFromEffect(startPos, iTween.EaseType.easeOutBack, 1, gameObject, "StartTool");
            }

            else
            {
                StartTool();
            }

        }
    }

    void onNameChange()
    {
        for (int i = 0; i < dragObjs.Length; i++)
        {
            // Names become "0", "1", and so on; renaming a piece to something that is not an
            // integer makes int.Parse in BeginDrag throw a FormatException.
            dragObjs[i].name = i.ToString();
        }
    }

    void ChangeSpr()
    {

        if (isRuntimeSprChange == true)
        {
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

        if (ispopUp == true && isFirstMove == false)
        {
            gameObject.popUp(0, gameObject.GetScale().x, 1);
        }

        dragObjs.EnableDrag(true);
        gameObject.VisibleObj(true);
        isDragStart = true;


        // The hint hand points from the first piece to the first target, only when both exist.
        if (endObjs.Length > 0 && endObjs[0] != null && hand != null) hand.arrowhandAnim(dragObjs[0], endObjs[0], 1);
    }


    public void BeginDrag(GameObject obj)
    {

        if (isDragStart == true)
        {

            if (hand != null) hand.HideHand();

            curObj = obj;
            curId = int.Parse(obj.name);
            // Return position for a missed drop, taken at the start of each drag.
            Pos = curObj.transform.position;

            // The hit point defaults to the piece itself when dragHitObjs is empty or has a null
            // entry for this index.
            if (dragHitObjs.Length > 0)
            {

                if (dragHitObjs[curId] != null)
                {
                    curHitObj = dragHitObjs[curId];
                }

                else
                {
                    curHitObj = curObj;
                }
            }

            else
            {
                curHitObj = curObj;
            }


            curObj.SetRotation(0, 0, startRotateZ);

            // mySpr keeps the piece's own sprite so a missed drop can put it back.
            if (dragSprs.Length > 0 && dragSprs[curId] != null)
            {
                mySpr = curObj.GetSprite();
                curObj.SetSprite(dragSprs[curId], 100, true);
            }

            if (animators.Length > 0 && animators[curId] != null)
            {
                animators[curId].EnableAnimation(true);
            }

            if (dragParent != null)
            {
                childIndex = curObj.transform.GetSiblingIndex();
                tempParent = curObj.transform.parent;
                curObj.transform.SetParent(dragParent);
            }


            // The target is shown 0.5 alpha fainter as a drop guide; e.g. at alpha 1 it shows at
            // 0.5, and EndDrag adds the 0.5 back on either outcome.
            endObjs[curId].SetActive(true);
            endObjs[curId].setAlpha(endObjs[curId].getAlpha() - 0.5f);
            // Draws the piece above its siblings in its current parent while dragged.
            curObj.transform.SetAsLastSibling();
            SetLowAlpha();


        }

    }

    void SetLowAlpha()
    {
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

            // Distance is measured from the hit object to the paired target only, so a piece
            // cannot fill another piece's slot; the test is a strict less-than.
            dist = curHitObj.getDistance(endObjs[curId]);

            if (dist < hitValue)
            {
                // On a hit the piece is hidden, its grid cell hidden when gridObjs is used, and
                // the target restored to its former alpha and left showing.
                curObj.SetActive(false);

                if (gridObjs.Length > 0)
                {
                    gridObjs[curId].SetActive(false);
                }

                endObjs[curId].SetActive(true);
                endObjs[curId].setAlpha(endObjs[curId].getAlpha() + 0.5f);

                CommonStep();
                PlayReveal(endObjs[curId]);


            }

            else
            {
                curObj.transform.position = Pos;

                if (dragSprs.Length > 0 && dragSprs[curId] != null)
                {
                    curObj.SetSprite(mySpr, 100, true);

                }

                // On a miss the guide is hidden again and its alpha restored, so the next drag of
                // this piece starts from the same value.
                endObjs[curId].SetActive(false);
                endObjs[curId].setAlpha(endObjs[curId].getAlpha() + 0.5f);

            }

            if (animators.Length > 0 && animators[curId] != null)
            {
                animators[curId].EnableAnimation(false);
            }


            // Runs on both outcomes, so the piece ends back at Pos, with its parent and sibling
            // index restored when dragParent is set and its rotation cleared.
            curObj.transform.position = Pos;

            if (dragParent != null)
            {
                curObj.transform.SetParent(tempParent);
                curObj.transform.SetSiblingIndex(childIndex);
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

        count++;

        // Example: with four targets the fourth successful drop makes count 4 and triggers
        // completion; count is never reset.
        if (count >= endObjs.Length)
        {

            if (isLastHide == true)
            {
                if (isLastMove == true)
                {
                    if (panel != null) panel.moveToEffect(panel, startPos, iTween.EaseType.easeInBack, 1, gameObject, "DoInvoke");
                    else gameObject.moveToEffect(gameObject, startPos, iTween.EaseType.easeInBack, 1, gameObject, "DoInvoke");
                }
                else
                {
                    curObj.SetActive(false);
                    DoInvoke();
                }
            }
            else
            {
                DoInvoke();
            }



        }
    }

    void DoInvoke()
    {
        // Listeners run while this object is still active; it is hidden afterwards if isLastHide
        // is set.
        OnComplete.Invoke();

        if (isLastHide == true)
        {
            gameObject.SetActive(false);
        }
    }

    // Add sounds
    void setSounds()
    {
       SettingsManager.Instance.PlayAtOnce(soundIndex);
    }

    //-------
    public void LevelFinished1()
    {
        nextBtn.SetActive(true);
        SettingsManager.Instance.LevelFinishSnd();

        if (hAd != null)
        {
            hAd.SetActive(true);
        }
        moreBtn.SetActive(true);
    }
}
