using UnityEngine;
using UnityEngine.Events;



/// <summary>
/// Variant where a hit shows animObjs for fadeTime seconds, then hides them, stops sounds and
/// completes. The tool itself is never revealed at the target.
/// </summary>
public class DragToolControlWAnim : MonoBehaviour {

    public int soundIndex;
    public int mixId;
    public float hitValue;
    public float fadeTime;  // delay before the animation stops; sound plays until then
    public float startRotateZ; // for hold tool, set rotation value

    public bool isFirstMove;
    public bool isLastMove;
    public bool isLastHide; // last true set obj active false
    public bool isScaleFadeForFadeObj;
    public bool isScaleFadeForAnimObj;

    public GameObject toolHit; // if not assigned, then draggable obj is tool hit obj too
    public GameObject endHit; //dust particle pos
    public GameObject animator; // tool particle
    public GameObject myPopup; // optional popup
    public GameObject startPos; //tool start pos for animation
    public GameObject arrow;
    public GameObject hand;
    public GameObject nextBtn;
    public GameObject moreBtn;
    public GameObject doneBtn; // replace nextBtn after finished    
    public GameObject hAd;



    public Transform dragParent; // assign for draging obj sortingOrder adjustment
    public Sprite dragSpr; // drag sprite is draging else display current sprite
    public Sprite finalSpr; // remaining sprite
    public GameObject[] animObjs; // remanining objs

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

        Pos = curObj.transform.position;


        // If tool hit not assigned then tool hit becomes curObj

        if (toolHit != null)
        {

            curHitObj = toolHit;
        }

        else
        {

            curHitObj = curObj;
        }

        
        // ------------------------

        if (endHit == null)
        {
            // endHit falls back to the first anim object, so animObjs needs at least one entry
            // when endHit is left empty.
            endHit = animObjs[0];
        }

        if (animObjs.Length > 0)
        {
            // The anim objects start hidden. EndDrag shows them only on a hit.
            animObjs.Active(false);
        }


        curObj.EnableDrag(false);


        if (isFirstMove == true)
        {
            // This always slides the parent, so isFirstMove needs both a parent and startPos.
            gameObject.transform.parent.gameObject.moveFromEffect(startPos,iTween.EaseType.easeOutBack,1, gameObject, "StartTool");
        }

        else
        {
            StartTool();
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
    // Call by Btn's Button if MyPopup needed
    public void ShowTool()
    {
        gameObject.SetActive(true); // Do not use curObj instead of gameObject as sometimes curObj may not called until first initialzing time

        if (startPos == null)
        {
            // Without startPos the tool pops up to scale 1 instead of its own scale.
            gameObject.popUp(0, 1, 1);
        }

        gameObject.VisibleObj(true);
        isDragStart = true;

        if (endHit != null)
        {
            // hand must be assigned whenever endHit is set. BeginDrag also uses hand without a
            // check.
            hand.arrowhandAnim(gameObject, endHit, 1);
        }
    }


    public void BeginDrag()
    {

        if (isDragStart == true)
        {
            hand.HideHand();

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

            dist = curHitObj.getDistance(endHit);

            if (dist < hitValue)
            {
                curObj.SetActive(false);

                if (animObjs.Length > 0)
                {
                    animObjs.Active(true);
                    
                    // With fadeTime 0, StopAnimation is invoked at once, so the short drop sound
                    // is used instead of the particle sound.
                    if(fadeTime == 0) SettingsManager.Instance.DropSnd();
                    else SettingsManager.Instance.PlayParticleSnd(soundIndex);
                }

                // Completion is always deferred through Invoke, by name, even when animObjs is
                // empty.
                Invoke("StopAnimation", fadeTime);
      
                              
				
            }

            else
            {

                if (dragSpr != null)
                {
                    curObj.SetSprite(mySpr, 100, true);

                }      

            }

            if (animator != null)
            {
                animator.EnableAnimation(false);
            }


            // The tool returns to Pos on both hit and miss. After a hit it is already inactive, so
            // it reappears at the start if shown again.
            curObj.transform.position = Pos;
			
			
			
    
 
           if (dragParent != null)
             {
               curObj.transform.SetParent(tempParent);
               curObj.transform.SetSiblingIndex(childIndex);
             }

            curObj.SetRotation(0, 0, 0);

        }
    }

    //------------------------  
    void StopAnimation()
    {
        if (animObjs.Length > 0)
        {
            animObjs.Active(false);
        }

        // This stops every playing sound, including the particle sound started at the hit.
        SettingsManager.Instance.StopSounds();
        curObj.EnableDrag(false);

        if (isLastHide == true)
        {


            if (isLastMove == true)
            {
                // The parent slides back toward startPos, and "DoInvoke" fires when the move ends.
                gameObject.transform.parent.gameObject.moveToEffect(gameObject.transform.parent.gameObject, startPos, iTween.EaseType.easeInBack, 1);
                Invoke("DoInvoke", 1);
            }
            else
            {
                curObj.SetActive(false);
                DoInvoke();
            }


        }
        else
        {
            if (finalSpr != null)
            {
                // The remaining sprite is only applied when the tool stays, that is when
                // isLastHide is off.
                curObj.SetSprite(finalSpr,100,true);
            }

            DoInvoke();
        }

        
    }

    void DoInvoke()
    {
        OnComplete.Invoke();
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
