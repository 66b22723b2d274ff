/*
 * Runs one cooking step: dragging an item and working a stove or mixer button. Dragging hides the
 * picked object and shows runObj with its sprite, rotation and scale. On release, a distance below
 * 4 to targetObj counts as a drop: EndDragPlate then fires the next Steps entry, while EndDrag
 * readies the stove. StoveControl and MixerControl toggle isStoveOn. Switching on runs a 5 s
 * loader bar and calls EnableStove again after 5 s; switching off stops sounds and fires
 * Steps[count]. While the stove is on, Update bobs mixerP up and down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class StoveSetup : MonoBehaviour
{
    public int soundIndex;
    public bool defaultStart;
    public GameObject arrow;
    public GameObject hand;
    public GameObject loader;
    public GameObject bar;
    public GameObject nextBtn;
    public GameObject doneBtn;
    public GameObject moreBtn;
    public GameObject hAd;
    public GameObject runObj;
    public GameObject dragObj;
    public GameObject targetObj;
    public GameObject btn;
    public GameObject fryP;
    public GameObject mixerP;
    public Animator btnAC;
    public GameObject[] mixerItems;
    public UnityEvent[] Steps;
    public Sprite[] btnsprs;
    private int curId;
    private int count;
    private float dist;
    private float posY;
    private bool isStoveOn;
    private string curName;
    private Vector3 startPos;
    private Sprite curSpr;
    private GameObject curObj;

    // Use this for initialization
    void Start()
    {
        // Looked up by name; when absent, hAd stays null and each later use is skipped by its null
        // check.
        hAd = GameObject.Find("housead300x250");
        if (hAd != null)
        { 
            hAd.HAdHideAndSetDefaultPos();
        }
        if (mixerP != null)
        { 
            // The base height is stored once, so Update oscillates around it instead of drifting.
            posY = mixerP.GetPosition().y;
        }
        if (defaultStart)
        {
            EnableStove();
        }//enable Stove
    }
    //Mixer On
    void Update()
    {
        if (isStoveOn)
        {
            if (mixerP != null)
            { 
                // The offset is 0.07 * sin(150 t): it stays within ±0.07 of posY and completes a
                // cycle about every 0.042 s (2π/150).
                mixerP.SetPosition(mixerP.GetPosition().x, posY + 0.07f * Mathf.Sin(150 * Time.time), mixerP.GetPosition().z);
            }
        }
    }//update end

    public void EnableDragObj()
    {
        dragObj.popUp(0, 1, 1);
        hand.arrowhandAnim(dragObj, targetObj, 1);
    }//DragContainer

    public void BeginDragRunObj(GameObject obj)
	{
        hand.HideHand();
        curObj = obj;
        curSpr = obj.GetSprite();

        if (curObj.NameCheck())
        {
            // Runs only when NameCheck passes; int.Parse throws on a name that is not an integer.
            curId = int.Parse(obj.name);
        }

        curName = curObj.name;

        runObj.SetSprite(curSpr, 100f);
		// Hidden only while the drag lasts; both end handlers set alpha back to 1 whether or not
		// the drop hit.
		obj.setAlpha(0);

        startPos = obj.transform.position;
        runObj.SetRotation(obj);
        runObj.SetScale(obj);
        runObj.SetActive(true);
	}//BeginDragRunObj End

	public void DragRunObj()
    {
        runObj.getMousePosition();
	}

    public void EndDragPlate()
    {
        dist = runObj.getDistance(targetObj);

        // Threshold on the getDistance result: for example, 3.9 counts as a drop, while 4 is a
        // miss that restores the saved sprite.
        if (dist < 4)
        {
            curObj.SetActive(false);
            targetObj.SetActive(true);
            SettingsManager.Instance.DropSnd();
            // Each hit fires the next event and advances count; once count reaches Steps.Length, a
            // further hit throws IndexOutOfRangeException.
            Steps[count].Invoke();
            count++;
        }
        else
        {
            curObj.SetSprite(curSpr, 100);
        }
        curObj.setAlpha(1);
        runObj.SetActive(false);
    }//MouseContainer
    public void EndDrag()
    {
        dist = runObj.getDistance(targetObj);

        if (dist < 4)
        {
            curObj.SetActive(false);
            targetObj.SetActive(true);
            SettingsManager.Instance.DropSnd();
            // Unlike EndDragPlate, a hit here leaves Steps alone and readies the stove button
            // instead.
            EnableStove();
        }
        else
        {
            curObj.SetSprite(curSpr, 100);
        }
        curObj.setAlpha(1);
        runObj.SetActive(false);
    }//MouseContainer

    public void EnableStove()
    {
        if(loader != null)
           loader.SetActive(false);

        arrow.SetPositionAndVisible(btn, true);
    }//EnableStove

    public void StoveControl()
    {
        if (!isStoveOn)
        {
            if (fryP != null)
            { 
               fryP.SetActive(true);
            }

            if (btnsprs.Length > 0)
            { 
               btn.SetSprite(btnsprs[1], 100);
            }

            if (btnAC != null)
            { 
              btnAC.Play("On");
            }

            for(int i = 0;i < mixerItems.Length;i++)
            {
                mixerItems[i].SetActive(true);
                mixerItems[i].FadeTo(0, 1, 5);
            }

            // Matches the 5 s fade and bar fill; when it runs, EnableStove hides the loader and
            // places the arrow on btn again.
            Invoke("EnableStove", 5);
            loader.SetActive(true);
            bar.SetScale(0, 1, 1);
            bar.scaleTo(1, 1, 1, 5);
            SettingsManager.Instance.PlayParticleSnd(soundIndex);
        }//if
        else
        {
            if (fryP != null)
            { 
               fryP.SetActive(false);
            }

            if (btnsprs.Length > 0)
            { 
               btn.SetSprite(btnsprs[0], 100);
            }

            if (btnAC != null)
            { 
              btnAC.Play("Off");
            }

            SettingsManager.Instance.StopSounds();
            Steps[count].Invoke();
            count++;
        }

        // Flipped after the branch, so the branch above reads the state from before this press.
        isStoveOn = !isStoveOn;
        arrow.SetActive(false);

        btn.EnableDrag(false);
        SettingsManager.Instance.BtnClickSnd();
    }//if stove On

    public void MixerControl()
    {
        if (!isStoveOn)
        {
            SettingsManager.Instance.PlayParticleSnd(soundIndex);
            Invoke("EnableStove", 5);

            if (btnsprs.Length > 0)
            { 
                btn.SetSprite(btnsprs[1], 100);
            }

            for (int i = 0; i < mixerItems.Length; i++)
            {
                if (i == mixerItems.Length - 1)
                {
                    // Only the last mixer item fades in, from 0 to 1 over 5 s; the others fade
                    // from 1 to 0.
                    mixerItems[i].SetActive(true);
                    mixerItems[i].FadeTo(0, 1, 5);
                }
                else
                {
                    mixerItems[i].FadeTo(1, 0, 5);
                }
            }
         
            loader.SetActive(true);
            bar.SetScale(0, 1, 1);
            bar.scaleTo(1, 1, 1, 5);

            SettingsManager.Instance.PlayParticleSnd(5);
        }//if mixer played
        else
        {
            SettingsManager.Instance.StopSounds();
            // Steps[count] fires but count is not advanced here, so each switch-off through
            // MixerControl fires the same entry.
            Steps[count].Invoke();

            if (btnsprs.Length > 0)
            { 
                btn.SetSprite(btnsprs[0], 100);
            }
        }
        isStoveOn = !isStoveOn;
        arrow.SetActive(false);

        btn.EnableDrag(false);
        SettingsManager.Instance.BtnClickSnd();
    }//if mixer Control

    public void ShowDoneBtn()
    {
        doneBtn.SetActive(true);
        SettingsManager.Instance.BtnClickSnd();
    }//done button

    public void LevelFinished1()
    {
        nextBtn.SetActive(true);
        SettingsManager.Instance.LevelFinishSnd();
        if (hAd != null)
        { 
         hAd.SetActive(true);
        }
        moreBtn.SetActive(true);
    }//end level
}
