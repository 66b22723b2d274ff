/*
 * Chains an optional fly-in from startPos with an optional fly-back, then fires OnComplete and
 * hides the object if isLastHide is set. Each tween passes the next step by name as its completion
 * callback, so MyInvoke and DoInvoke run only after the motion ends.
 */
using UnityEngine;
using UnityEngine.Events;

public class MyMoveControl : MonoBehaviour
{
    public UnityEvent OnComplete;
    public GameObject nextBtn,moreBtn,doneBtn;
    public GameObject hAd;
    public GameObject startPos;
    public bool defaultStart,isFirstMove,isLastMove,isLastHide;
    public int myId;
    public float time;

    void Start()
    {
       if(defaultStart)
       {
           StartMove();
       }
    }
    public void StartMove()
    {
        if(isFirstMove)
        {
        gameObject.moveFromEffect(startPos,iTween.EaseType.easeOutBack,time,gameObject,"MyInvoke");
        }
        else
        {
            MyInvoke();
        }
    }
    void MyInvoke()
    {
        if(isLastHide)
        {
        // isLastMove matters only when isLastHide is set; otherwise completion happens at once.
        if(isLastMove)
        {
            gameObject.moveToEffect(gameObject,startPos,iTween.EaseType.easeInBack,time,gameObject,"DoInvoke");
        }
        else
        {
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
        if(isLastHide)
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// nextBtn and moreBtn must be assigned.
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
