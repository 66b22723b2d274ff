/*
 * Runs the hands-on steps of a cooking level. A proxy, runObj, follows the pointer in place of the
 * dragged item, and a drop within 4 units of targetObj reveals the target. A cap drop readies the
 * stove button. StoveControl and MixerControl share isStoveOn: the first press starts a 5-second
 * loader bar and sounds, and the next press stops them and invokes a Steps event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DragControl : MonoBehaviour {

    public GameObject arrow, hand, loader, bar, nextBtn, doneBtn, moreBtn, hAd, runObj, dragObj, targetObj, btn, fryP, mixerP;
    public GameObject[] mixerItems, groups;
    public Sprite[] btnsprs;

    private SettingsManager settingMngr;
    public UnityEvent[] Steps;

    /// <summary>
    /// count indexes Steps and advances once per stove-off press in StoveControl.
    /// </summary>
    int curId;
    int count;

    /// <summary>
    /// posY is mixerP's resting height, captured in Start, and Update shakes the mixer around it.
    /// </summary>
    float dist, posY;
    bool isStoveOn;
    string curName;
    Vector3 startPos;
    Sprite curSpr;
    GameObject curObj;

    void Start() {
        hAd = GameObject.Find("housead300x250");
        if (hAd != null) {
            hAd.HAdHideAndSetDefaultPos();
        }
        // Start needs an object named SettingPanel with a SettingsManager; if GameObject.Find
        // returns null, the GetComponent call throws.
        settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        if (mixerP != null) {
            posY = mixerP.GetPosition().y;
        }
    }

    void Update() {
        if (isStoveOn && mixerP != null) {
            // An amplitude of 0.07 at 150 rad/s gives a period of about 0.042 s, a fast jitter.
            // Time.time is scaled, so the jitter stops when timeScale is 0.
            mixerP.SetPosition(mixerP.GetPosition().x, posY + 0.07f * Mathf.Sin(150 * Time.time), mixerP.GetPosition().z);
        }
    }

    public void ShowFinalGroup() {
        // All groups are hidden first, then only groups[1] is shown and grown from half size to
        // full over 2 seconds.
        groups.Active(false);
        groups[1].SetActive(true);
        groups[1].SetScale(0.5f);
        groups[1].scaleTo(1f, 1f, 1f, 2, gameObject, "LevelFinished1");
    }

    public void EnableDragObj() {
        dragObj.popUp(0, 1, 1);
        hand.arrowhandAnim(dragObj, targetObj, 1); 
    }

    //This function used while dragging plate and cap
    public void BeginDragRunObj(GameObject obj) {

        hand.HideHand();

        curObj = obj;
        curSpr = obj.GetSprite();
        if (curObj.NameCheck()) {
            curId = int.Parse(obj.name);
        }
        curName = curObj.name;
        // A Plate keeps its own sprite visible. Any other item is hidden with alpha 0 while runObj
        // shows its sprite, so only the proxy seems to move.
        if (curName == "Plate") {

        } else {
            runObj.SetSprite(curSpr, 100, true);
            curObj.setAlpha(0);
        }
        startPos = obj.transform.position;
        runObj.SetRotation(obj);
        runObj.SetScale(obj);
        runObj.SetActive(true);
    }

    //This function used while dragging plate and cap
    public void DragRunObj() {
        runObj.getMousePosition();
    }

    //This function used only when drag ends
    public void EndDragPlate() {
        dist = runObj.getDistance(targetObj);
        // A drop under 4 units away counts as a hit. Otherwise the item's saved sprite is
        // restored.
        if (dist < 4) {
            curObj.SetActive(false);
            targetObj.SetActive(true);

            settingMngr.DropSnd();

        } else {
            curObj.SetSprite(curSpr, 100, true);
        }
        // Alpha is reset in both branches and the proxy is hidden, so the next drag starts clean.
        curObj.setAlpha(1);
        runObj.SetActive(false);
    }

    public void EndDragCap() {
        dist = runObj.getDistance(targetObj);
        if (dist < 4) {
            curObj.SetActive(false);
            targetObj.SetActive(true);

            settingMngr.DropSnd();

            EnableStove();
        } else {
            curObj.SetSprite(curSpr, 100, true);
        }
        curObj.setAlpha(1);
        runObj.SetActive(false);
    }

    public void EnableStove() {
        if (loader != null) {
            loader.SetActive(false);
        }
        arrow.SetPositionAndVisible(btn, true);
    }

    //this function in only used for Fry Level
    public void StoveControl() {
        if (!isStoveOn) {
            fryP.SetActive(true);
            // EnableStove runs after 5 seconds, when the bar has filled, and points the arrow back
            // at btn so the player can turn the stove off.
            Invoke("EnableStove", 5);
            if (btnsprs.Length > 0) {
                btn.SetSprite(btnsprs[1], 100, true);
            }

            settingMngr.PlayParticleSnd(4);

            loader.SetActive(true);
            bar.SetScale(0, 1, 1);
            bar.scaleTo(1, 1, 1, 5);
        } else {
            fryP.SetActive(false);

            settingMngr.StopSounds();

            // Steps needs one entry per stove cycle. A press past the last entry throws
            // IndexOutOfRangeException.
            Steps[count].Invoke();
            count++;
            if (btnsprs.Length > 0) {
                btn.SetSprite(btnsprs[0], 100, true);
            }
        }
        // The flag flips after the branch, so the first press always takes the turn-on path.
        isStoveOn = !isStoveOn;
        arrow.SetActive(false);
        btn.EnableDrag(false);

        settingMngr.BtnClickSnd();
    }

    //this function in only used for Juice Level
    public void MixerControl() {
        if (!isStoveOn) {

            settingMngr.PlayParticleSnd(4);

            Invoke("EnableStove", 5);
            if (btnsprs.Length > 0) {
                btn.SetSprite(btnsprs[1], 100, true);
            }

            // Three items fade out while the fourth fades in, all over the same 5 seconds as the
            // loader bar.
            mixerItems[0].FadeTo(1, 0, 5);
            mixerItems[1].FadeTo(1, 0, 5);
            mixerItems[2].FadeTo(1, 0, 5);
            mixerItems[3].SetActive(true);
            mixerItems[3].FadeTo(0, 1, 5);

            loader.SetActive(true);
            bar.SetScale(0, 1, 1);
            bar.scaleTo(1, 1, 1, 5);

            settingMngr.PlayParticleSnd(5);
        } else {

            settingMngr.StopSounds();

            // Unlike StoveControl, the mixer invokes Steps[0] on every turn-off.
            Steps[0].Invoke();
            if (btnsprs.Length > 0) {
                btn.SetSprite(btnsprs[0], 100, true);
            }
        }
        isStoveOn = !isStoveOn;
        arrow.SetActive(false);
        btn.EnableDrag(false);

        settingMngr.BtnClickSnd();
    }

    public void ShowDoneBtn() {
        doneBtn.SetActive(true);
        settingMngr.BtnClickSnd();
    }

    public void LevelFinished1() {
        nextBtn.SetActive(true);

        settingMngr.LevelFinishSnd();

        if (hAd != null) {
            hAd.SetActive(true);
        }

        moreBtn.SetActive(true);
    }
}
