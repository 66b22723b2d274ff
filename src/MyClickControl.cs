/*
 * Turns an object into a click-through sequence. Each click plays a drop sound and shows the next
 * sprite in sprs. After the last sprite, the object stops taking clicks, hides the arrow and fires
 * OnComplete. StartClick enables it, and count returns to zero so the sequence can run again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyClickControl : MonoBehaviour
{
    public UnityEvent OnComplete;
    public GameObject arrow;
    public GameObject hand;
    public GameObject nextBtn,doneBtn,moreBtn;
    public GameObject hAd;
    public bool defaultStart;
    public bool isClickable;
    public Sprite[] sprs;
    int count;

    void Start()
    {
        gameObject.EnableDrag(false);
        if(defaultStart)
        {
            StartClick();
        }
    }
    void Update()
    {        
    }
    public void StartClick()
    {
        gameObject.SetActive(true);
        if(defaultStart)
        {
            gameObject.popUp(0,gameObject.GetScale().x,1);
        }
        gameObject.VisibleObj(true);
        if(arrow!=null)
        {
            arrow.SetPositionAndVisible(gameObject,true);
        }
        isClickable=true;
    }
    
    public void MyClick()
    {
        if(isClickable)
        {
            if(doneBtn!=null)
            {
                doneBtn.SetActive(true);
            }
        SettingsManager.Instance.DropSnd();
        // The sprite is set before count goes up. With three sprites, clicks show 0, 1 and 2, and
        // the third click completes the sequence.
        gameObject.SetSprite(sprs[count],100);
        count++;
        if(count>=sprs.Length)
        {
            if(arrow!=null)
            {
                arrow.SetActive(false);
            }
            count=0;
            isClickable=false;
            gameObject.EnableDrag(false);
            OnComplete.Invoke();
        }
        }
    }
    /// <summary>
    /// nextBtn and moreBtn must be assigned; hAd is optional.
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
