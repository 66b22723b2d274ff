/*
 * Runs one drag-and-drop tool step. The tool may first fly in from startPos, then shows either a
 * popup or itself, and a hand hint points at the target. If a drag ends with the hit object closer
 * than hitValue to endHit, the tool hides and the target objects appear and are scaled, faded or
 * filled over fadeTime. StopAnimation then cleans up and fires OnComplete. After any drag, the
 * tool returns to its stored position, parent and rotation. isMixStart gates all drag handlers, so
 * nothing moves until ShowTool has run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MixToolControl : MonoBehaviour
{
    public UnityEvent OnComplete;
    public GameObject toolHit;
    public GameObject endHit;
    public GameObject animator;
    public GameObject myPopup;
    public GameObject startPos;
    public GameObject[] animObjs; 
    public GameObject[] fadeObjs;
    public GameObject[] animFadeObjs;
    public GameObject arrow;
    public GameObject hand;
    public GameObject nextBtn,moreBtn,doneBtn;
    public GameObject hAd;
    public Transform dragParent;
    public Sprite dragSpr;
    public Sprite finalSpr;
    public float hitValue;
    public float fadeTime,startRotateZ,maxScale,maxFade;
    public int soundIndex,mixId;
    public bool defaultStart,isFirstMove,isLastMove,isLastHide,isScaleFadeForFadeObj,isScaleFadeForAnimObj,isFillFadeForAnimObj,isAnimObjsfinalShow;
    
    float dist;
    bool isMixStart;
    /// <summary>
    /// Pos, tempParent and childIndex record where the tool sits, so EndDrag can put it back after
    /// each drag.
    /// </summary>
    Vector3 Pos;
    Transform tempParent;
    GameObject curObj;
    GameObject curHitObj;
    /// <summary>
    /// Sprite saved by BeginDrag and restored when a drag misses.
    /// </summary>
    Sprite mySpr;
    int childIndex;

    void Start()
    {
         curObj=gameObject;
         Pos = curObj.transform.position;
         // Distance is measured from toolHit when it is set, otherwise from the tool itself.
         if(toolHit!=null)
         {
             curHitObj = toolHit;
         }
         else
         {
             curHitObj = curObj;
         }
         // With no target given, the first fade object becomes the target, or else the first anim
         // object. If both arrays are empty, endHit stays null and ShowTool shows no hand hint.
         if(endHit == null)
         {
             if(fadeObjs.Length>0)
             {
                endHit = fadeObjs[0];
             }
            else if(animObjs.Length>0)
             {
                endHit = animObjs[0];
             }
         }
        if(animObjs.Length>0)
        {
            animObjs.Active(false);
        }
        if(fadeObjs.Length>0)
        {
            fadeObjs.Active(false);
        }
        gameObject.EnableDrag(false);
        if(defaultStart)
        {
            if(isFirstMove)
            {
            // Moves the parent in from startPos and passes StartTool by name, with this object, as
            // the completion callback.
            gameObject.transform.parent.gameObject.moveFromEffect(startPos,iTween.EaseType.easeOutBack,1,gameObject,"StartTool");
            }
            else
            {
                StartTool();
            }
        }
    }
    void Update()
    {
    }
    public void StartTool()
    {
        // A popup takes over here, and ShowTool must then be called for dragging to start.
        if(myPopup!=null)
        {
            myPopup.SetActive(true);
        }
        else
        {
            ShowTool();
        }
    }
    public void ShowTool()
    {
        gameObject.SetActive(true);
        if(defaultStart && startPos==null)
        {
          gameObject.popUp(0,1,1);
        }
        gameObject.VisibleObj(true);
        isMixStart=true;
        if(endHit!=null)
        {
            hand.arrowhandAnim(gameObject,endHit,1);
        }
    }
    public void BeginDrag()
    {
       if(isMixStart)
       {
         hand.HideHand();
         // Tilts the tool to startRotateZ for the drag; EndDrag sets the rotation back to zero.
         curObj.SetRotation(0,0,startRotateZ);
         // The drag sprite is used only on a UI Image, and mySpr keeps the original for a miss.
         if(dragSpr!=null && curObj.GetComponent<Image>()!=null)
         {
         mySpr=curObj.GetSprite();
         curObj.SetSprite(dragSpr,100);
         }
         if(animator!=null)
         {
             animator.EnableAnimation(true);
         }
         if(dragParent!=null)
         {
             // The sibling index and parent are saved before reparenting, so EndDrag can restore
             // the same order.
             childIndex = curObj.transform.GetSiblingIndex();
             tempParent = curObj.transform.parent;
             curObj.transform.SetParent(dragParent);
         }
       }
    }
    public void onDrag()
    {
     if(isMixStart)
       {
         curObj.getMousePosition();
        }
    }
    public void EndDrag()
    {
    if(isMixStart)
       {
       dist = curHitObj.getDistance(endHit);
       // A hit needs a distance strictly below hitValue. For example, with hitValue 1.5, a
       // distance of 1.2 hits and 1.5 misses.
       if(dist<hitValue)
       {
           curObj.VisibleObj(false);
           if(animObjs.Length>0)
            {
                animObjs.Active(true);
                // A fadeTime of zero, or a soundIndex of 2, plays the drop sound; otherwise the
                // particle sound soundIndex plays.
                if (fadeTime == 0)
                {
                    SettingsManager.Instance.DropSnd();
                }
                else if (soundIndex != 2)
                {
                    SettingsManager.Instance.PlayParticleSnd(soundIndex);
                }
                else
                {
                    SettingsManager.Instance.DropSnd();
                }   
            }
           fadeObjs.Active(true);
           animFadeObjs.Active(true);
            // Fade objects either grow from 0 to maxScale or, at scale 1, fade from 0 to maxFade,
            // both over fadeTime.
            if(isScaleFadeForFadeObj)
            {
                if(fadeObjs.Length>0)
                {
                 for(int i=0;i<fadeObjs.Length;i++)
                 {
                     fadeObjs[i].SetScale(0);
                     fadeObjs[i].scaleTo(maxScale,maxScale,maxScale,fadeTime);
                 }
                }
            }
            else
            {
                if(fadeObjs.Length>0)
                {
                 for(int i=0;i<fadeObjs.Length;i++)
                 {
                     fadeObjs[i].SetScale(1);
                     fadeObjs[i].FadeTo(0,maxFade,fadeTime);
                 }
                }
            }
    
            // Anim fade objects get one of three effects, checked in this order: a fill from 1 to
            // 0 through a per-index callback, a shrink to 0, or a fade from 1 to 0.
            if(isFillFadeForAnimObj)
            {
                if(animFadeObjs.Length>0)
                {
                 for(int i=0;i<animFadeObjs.Length;i++)
                 {
                     animFadeObjs[i].SetScale(1);
                     animFadeObjs[i].SetActive(true);
                     // Callbacks exist only for indices 0 to 4, so a sixth object is shown and
                     // scaled but gets no fill tween.
                     if(i==0)
                     {
                     animFadeObjs[i].ValueUpdate(1,0,fadeTime,gameObject,"AnimFillUpdate0");
                     }
                     else if(i==1)
                     {
                     animFadeObjs[i].ValueUpdate(1,0,fadeTime,gameObject,"AnimFillUpdate1");
                     }
                     else if(i==2)
                     {
                     animFadeObjs[i].ValueUpdate(1,0,fadeTime,gameObject,"AnimFillUpdate2");
                     }
                      else if(i==3)
                     {
                     animFadeObjs[i].ValueUpdate(1,0,fadeTime,gameObject,"AnimFillUpdate3");
                     }
                     else if(i==4)
                     {
                     animFadeObjs[i].ValueUpdate(1,0,fadeTime,gameObject,"AnimFillUpdate4");
                     }
                 }
                }
            }
            else if(isScaleFadeForAnimObj)
            {
                if(animFadeObjs.Length>0)
                {
                 for(int i=0;i<animFadeObjs.Length;i++)
                 {
                     animFadeObjs[i].SetScale(1);
                         animFadeObjs[i].scaleTo(0,0,0,fadeTime);
                 }
                }
            }
            else
            {
                if(animFadeObjs.Length>0)
                {
                 for(int i=0;i<animFadeObjs.Length;i++)
                 {
                     animFadeObjs[i].SetScale(1);
                     animFadeObjs[i].FadeTo(1,0,fadeTime);
                 }
                }
            }
            // StopAnimation waits for the effect to finish before ending the step.
            Invoke("StopAnimation",fadeTime);
       }
       else
       {
           // On a miss, only the saved sprite is restored, and the tool can be dragged again.
           if(dragSpr!=null)
           {
           curObj.SetSprite(mySpr,100);
           }
       }
        if(animator!=null)
           {
             animator.EnableAnimation(false);
           }
       // Hits and misses both reach this point: the tool returns to its stored position, parent,
       // sibling index and zero rotation, even when it is hidden.
       curObj.transform.position = Pos;
       if(dragParent!=null)
       {
          curObj.transform.SetParent(tempParent);
          curObj.transform.SetSiblingIndex(childIndex);
       }
       curObj.SetRotation(0,0,0);
       }
    }
    /// <summary>
    /// ValueUpdate callback that writes the tweened value into the fill of the anim fade object at
    /// a fixed index; each AnimFill and FadeFill method does the same for its own index.
    /// </summary>
    void AnimFillUpdate0(float val)
    {
        animFadeObjs[0].FillValue(val);
    }
     void AnimFillUpdate1(float val)
    {
        animFadeObjs[1].FillValue(val);
    }
     void AnimFillUpdate2(float val)
    {
        animFadeObjs[2].FillValue(val);
    }
     void AnimFillUpdate3(float val)
    {
        animFadeObjs[3].FillValue(val);
    }
     void AnimFillUpdate4(float val)
    {
        animFadeObjs[4].FillValue(val);
    }
     void FadeFillUpdate0(float val)
    {
        animFadeObjs[0].FillValue(val);
    }
     void FadeFillUpdate1(float val)
    {
        animFadeObjs[1].FillValue(val);
    }
     void FadeFillUpdate2(float val)
    {
        animFadeObjs[2].FillValue(val);
    }
     void FadeFillUpdate3(float val)
    {
        animFadeObjs[3].FillValue(val);
    }
     void FadeFillUpdate4(float val)
    {
        animFadeObjs[4].FillValue(val);
    }
    /// <summary>
    /// Ends the step: it stops sounds, disables dragging, then either hides the tool or shows
    /// finalSpr at full alpha.
    /// </summary>
    void StopAnimation()
    {
        if(animObjs.Length>0)
        {
             animObjs.Active(false);
        }
        SettingsManager.Instance.StopSounds();
        curObj.EnableDrag(false);
        if(isLastHide)
        {
            curObj.SetActive(false);
        }
        else
        {
        if(finalSpr!=null)
        {
           curObj.SetSprite(finalSpr,100);
           curObj.setAlpha(1);
        }
        }
        // If the tool is hidden and isLastMove is set, the parent tweens back to startPos and
        // OnComplete fires one second later, matching the one-second tween; in every other case it
        // fires at once.
        if(isLastHide)
        {
        if(isLastMove)
        {
            gameObject.transform.parent.gameObject.moveToEffect(gameObject.transform.parent.gameObject,startPos,iTween.EaseType.easeInBack,1);
            Invoke("DoInvoke",1);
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
    void DoInvoke()
    {
        OnComplete.Invoke();
    }
    /// <summary>
    /// Shows the end-of-level buttons and plays the finish sound; nextBtn and moreBtn must be
    /// assigned, and hAd is optional.
    /// </summary>
    public void LevelFinished1()
    {
        nextBtn.SetActive(true);
        SettingsManager.Instance.LevelFinishSnd();
        if(hAd!=null)
        {
            hAd.SetActive(true);
        }
        moreBtn.SetActive(true);
    }
}
