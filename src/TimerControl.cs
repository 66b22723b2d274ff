/*
 * Starts a timer animation, optionally after sliding in from startPos. On StopTimer it fires
 * OnComplete, optionally sliding back and hiding first. The method names StartTimer and DoInvoke
 * are passed as strings to the move helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TimerControl : MonoBehaviour
{
	public DreamControl dreamCtrl;
    public bool defaultStart;
    public bool isFirstMove;
    public bool isLastMove;
    public bool isLastHide;
    public GameObject startPos;
    public Animator timerAc;
    public UnityEvent OnComplete;

	void Start()
	{
        if (defaultStart)
        {
            gameObject.SetActive(true);
            if (isFirstMove)
            {
                gameObject.moveFromEffect(startPos, iTween.EaseType.easeOutBack, 1, gameObject, "StartTimer");
            }//if
            else
            {
                StartTimer();
            }
        }
    }//start

    public void StartTimer()
    {
        timerAc.enabled = true;
    }//startTimer

    public void StopTimer()
    {
        if (isLastHide)
        { 
            // isLastMove matters only together with isLastHide; otherwise OnComplete runs at once.
            if (isLastMove)
            { 
                gameObject.moveToEffect(gameObject, startPos, iTween.EaseType.easeInBack, 1, gameObject, "DoInvoke");
            }//if
            else
            {
                DoInvoke();
            }//else
        }//if
        else
        {
            DoInvoke();
        }
    }//stopTimer

    void DoInvoke()
    {
        // OnComplete runs before the object is deactivated, so listeners still see it active.
        OnComplete.Invoke();
        if (isLastHide)
        { 
            gameObject.SetActive(false);
        }
    }//do invoke
}//class
