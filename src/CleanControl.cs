/*
 * Runs a staged cleaning mini-game: tools unlock one at a time in the digit order given by
 * cleaningOrder, and dragging the active tool over dirt objects changes their alpha while a
 * progress bar scales. StartClean parses the order and shows either the first tool or the icon
 * buttons. The drag callbacks (BeginDrag, onDrag, EndDrag and the shampoo and zoom variants) move
 * the tool and change the alpha or visibility of the target layers. Progress lives in the shared
 * scaleVal, and a step ends through ProgressEndCheck or AnimShamp, both of which advance curStep
 * and call checkCleaningEnd. After the last step, LevelEnd fires OnComplete, while LevelFinished
 * is a separate public entry that shows the end buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class CleanControl : MonoBehaviour
{
    public GameObject arrow, hand;
    public GameObject loader,bar;
    public GameObject curObjHit,runObj;
    public GameObject panel,nextBtn,moreBtn,hAd;
    public GameObject shamppastParent,animShamp;
    public ParticleSystem rewP;

    /// <summary>
    /// Each character of cleaningOrder is one tool index, so "0134" runs tools 0, 1, 3 and 4 in
    /// turn; only single digits fit, and a non-digit makes int.Parse throw in StartClean.
    /// </summary>
    public string cleaningOrder,levelMode;
    public int cleanId;
    public bool isIconClean,isPopupAvailable;

    public bool isDefaultStart, isLastHide;

    
    /// <summary>
    /// soundIds is indexed by curStep, the position in the order, while fadeValues, hitValues,
    /// isParticleOnTypes and the other per-tool arrays are indexed by the tool id curID.
    /// </summary>
    public int[] soundIds;
    public float[] fadeValues;
    public float[] hitValues;
    public bool[] isParticleOnTypes;
    public GameObject[] dustMinus, dustMinus1, dustMinus2, dustPlus, shampMinus;
    public GameObject[] cleanObjs, cleanObjHit, cleanObjAnimators, cleanIconBtn,popups,shampPastes;
    public ParticleSystem[] cleanParticles;
    public Sprite[] cleanObjDragSprs;
    /// <summary>
    /// rub[n] is set true by EnableObj and false once tool n's step completes; BeginDrag, onDrag,
    /// onDragShamp and EndDrag check it first, so only an unlocked tool reacts.
    /// </summary>
    public bool[] rub;

    int curID, curStep, count, charID, showerMode;

    float dist, scaleVal;

    /// <summary>
    /// Pos holds where the dragged tool started, so EndDrag and EndDragShamp can put it back; mySpr
    /// keeps the tool's normal sprite while a drag sprite is shown.
    /// </summary>
    Vector3 Pos;
    Sprite mySpr;
    GameObject curObj;
    int[] cleanOrderAry;
    public UnityEvent OnComplete;

    SettingsManager settingMngr;

    void Start ()
    {
        // Tools start hidden, and EnableObj reveals them one at a time; when isDefaultStart is
        // false, StartClean must be called from outside.
        cleanObjs.Active(false);
        if (isDefaultStart)
            StartClean();
    }
    void Update()
    {
    }

    public void StartClean()
    {
        // The settings object is looked up by name, and GameObject.Find only sees active objects,
        // so the panel must be active when StartClean runs or GetComponent is called on null.
        settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();

        if (cleaningOrder.Length > 0)
        {
            cleanOrderAry = new int[cleaningOrder.Length];

            for (int i=0;i< cleaningOrder.Length;i++)
            {
                // Each char becomes its digit via ToString and int.Parse; rub is sized to
                // cleanObjs, so every digit must be below cleanObjs.Length.
                cleanOrderAry[i] = int.Parse(cleaningOrder[i].ToString());
            }
            rub = new bool[cleanObjs.Length];
            curID = cleanOrderAry[curStep];
        }

        if (shamppastParent != null)
        {
            // The paste array is sized to the parent's child count before it is filled, so its
            // order follows the children.
            shampPastes = new GameObject[shamppastParent.transform.childCount];
            shampPastes.getObjectsFromGroup(shamppastParent);
        }

        if (isIconClean)
        {
            EnableBtn();
            panel.SetActive(true);
            // In icon mode the panel and each icon pop in and only the current step's icon is
            // draggable; otherwise the first tool in the order is revealed directly.
            panel.popUp(0, 1, 1); for (int i = 0; i < cleanIconBtn.Length; i++)cleanIconBtn[i].popUp(0, 1, 1);
        }
        else
            EnableObj(cleanOrderAry[curStep]);
    }

    void EnableBtn()
    {
        int id= cleanOrderAry[curStep];
        // Drag is disabled on all icons first and then enabled on the one whose index is the
        // current step's tool id, so at most one icon can be dragged.
        for (int i = 0; i < cleanIconBtn.Length; i++) { cleanIconBtn[i].EnableDrag(false);}
        cleanIconBtn[id].EnableDrag(true);
    }

    public void BeginDrag(GameObject obj)
    {
        // The dragged object's name must parse as its tool index; a tool not yet unlocked by
        // EnableObj is ignored.
        if (rub[int.Parse(obj.name)])
        {
            hand.HideHand();
            curID = int.Parse(obj.name);
            curObj = obj;
            Pos = curObj.transform.position;
            loader.SetActive(true);
            setSounds(soundIds[curStep]);
            // Tool 0 is straightened on pick-up, and EndDrag likewise resets rotation on release.
            if (curID == 0)
                curObj.SetRotation(0, 0, 0);
            if (cleanParticles.Length>0&&cleanParticles[curID] != null)
            {cleanParticles[curID].gameObject.SetActive(true);}

            if (cleanObjDragSprs.Length > 0 && cleanObjDragSprs[curID] != null)
            {mySpr = curObj.GetSprite();curObj.SetSprite(cleanObjDragSprs[curID], 100, true);}

            if (cleanObjAnimators.Length > 0 && cleanObjAnimators[curID] != null)
            {cleanObjAnimators[curID].EnableAnimation(true);}

            // Distance checks use a separate hit object when cleanObjHit supplies one for this
            // tool, and fall back to the dragged object otherwise.
            if (cleanObjHit.Length > 0)
            {
                if (cleanObjHit[curID] != null)
                    curObjHit = cleanObjHit[curID];
                else
                    curObjHit = curObj;
            }
            else
                curObjHit = curObj;

            
        }
    }
    public void BeginDragShamp(GameObject obj)
    {
        hand.HideHand();
        curID = int.Parse(obj.name);
        curObj = obj;
        Pos = curObj.transform.position;
    }
    public void onDrag()
    {

        // Each drag frame moves the tool to the pointer and then, in cleanId 0 mode only, updates
        // the layer tied to the tool: 0 uses dustMinus, 1 dustMinus1, 3 and 4 dustPlus, 5
        // dustMinus2; any other id only moves.
        if (rub[curID])
        {
            curObj.getMousePosition();

            if (cleanId == 0)
            {
                if (curID == 0)
                {
                    for (int i = 0; i < dustMinus.Length; i++)
                    {
                        if (dustMinus[i].getAlpha() > 0)
                        {
                            dist = curObjHit.getDistance(dustMinus[i]);
                            // Only pieces closer than this tool's hitValues entry lose fadeValues
                            // of alpha per frame; with a fade of 0.05, a piece at alpha 1 clears
                            // after 20 frames in range.
                            if (dist < hitValues[curID])
                            {
                                if(cleanParticles[curID] != null &&  !isParticleOnTypes[curID])
                                    cleanParticles[curID].Emit(3);
                                dustMinus[i].setAlpha(dustMinus[i].getAlpha() - fadeValues[curID]);
                                // The bar shows one minus the array getAlpha divided by the count,
                                // so a result of 0.25 gives a bar of 0.75.
                                scaleVal = dustMinus.getAlpha() / dustMinus.Length;
                                scaleVal = 1 - scaleVal;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            }
                            // This check runs for every still-visible piece, so the step can
                            // finish partway through the loop; after it rub[curID] is false and
                            // the next drag frame returns early.
                            ProgressEndCheck();
                        }
                    }
                }
                
                if (curID == 1)
                {
                    for (int i = 0; i < dustMinus1.Length; i++)
                    {
                        if (dustMinus1[i].getAlpha() > 0)
                        {
                            dist = curObjHit.getDistance(dustMinus1[i]);
                            if (dist < hitValues[curID])
                            {
                                if (cleanParticles[curID] != null && !isParticleOnTypes[curID])
                                    cleanParticles[curID].Emit(3);
                                dustMinus1[i].setAlpha(dustMinus1[i].getAlpha() - fadeValues[curID]);
                                scaleVal = dustMinus1.getAlpha() / dustMinus1.Length;
                                scaleVal = 1 - scaleVal;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            }
                            ProgressEndCheck();
                        }
                    }
                }

                if (curID == 3)
                {
                    for (int i = 0; i < dustPlus.Length; i++)
                    {
                        // Tool 3 works in reverse: it raises dustPlus toward 1 and lowers the
                        // shampMinus entry at the same index, so shampMinus needs at least as many
                        // entries as dustPlus. Its bar is the array value over the count with no
                        // inversion, so progress grows as the layer appears.
                        if (dustPlus[i].getAlpha() < 1)
                        {
                            dist = curObjHit.getDistance(dustPlus[i]);
                            if (dist < hitValues[curID])
                            {
                                if (cleanParticles[curID] != null && !isParticleOnTypes[curID])
                                    cleanParticles[curID].Emit(3);
                                dustPlus[i].setAlpha(dustPlus[i].getAlpha() + fadeValues[curID]);
                                shampMinus[i].setAlpha(shampMinus[i].getAlpha() - fadeValues[curID]);
                                scaleVal = dustPlus.getAlpha() / dustPlus.Length;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            }
                            ProgressEndCheck();
                        }
                    }
                }

                if (curID == 4)
                {
                    // Tool 4 fades the same dustPlus layer that tool 3 fills in; pieces still at
                    // zero alpha are skipped.
                    for (int i = 0; i < dustPlus.Length; i++)
                    {
                        if (dustPlus[i].getAlpha() > 0)
                        {
                            dist = curObjHit.getDistance(dustPlus[i]);
                            if (dist < hitValues[curID])
                            {
                                if (cleanParticles[curID] != null && !isParticleOnTypes[curID])
                                    cleanParticles[curID].Emit(3);
                                dustPlus[i].setAlpha(dustPlus[i].getAlpha() - fadeValues[curID]);
                                scaleVal = dustPlus.getAlpha() / dustPlus.Length;
                                scaleVal = 1 - scaleVal;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            }
                            ProgressEndCheck();
                        }
                    }
                }

                if (curID == 5)
                {
                    for (int i = 0; i < dustMinus2.Length; i++)
                    {
                        if (dustMinus2[i].getAlpha() > 0)
                        {
                            dist = curObjHit.getDistance(dustMinus2[i]);
                            if (dist < hitValues[curID])
                            {
                                if (cleanParticles[curID] != null && !isParticleOnTypes[curID])
                                    cleanParticles[curID].Emit(3);
                                dustMinus2[i].setAlpha(dustMinus2[i].getAlpha() - fadeValues[curID]);
                                scaleVal = dustMinus2.getAlpha() / dustMinus2.Length;
                                scaleVal = 1 - scaleVal;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            }
                            ProgressEndCheck();
                        }
                    }
                }
            }
        }
    }

    public void onDragFinger()
    {
        // Finger rubbing has no rub check and uses a fixed radius of 1 and a fade of 0.01, so a
        // paste at alpha 1 needs 100 in-range calls to clear.
        runObj.getMousePosition();

        for (int j = 0; j < shampPastes.Length; j++)
        {
            if (shampPastes[j].getAlpha() > 0)
            {
                dist = runObj.getDistance(shampPastes[j]);
                if (dist < 1f)
                {
                    shampPastes[j].setAlpha(shampPastes[j].getAlpha() - 0.01f);
                    scaleVal = shampPastes.getAlpha() / shampPastes.Length;
                    scaleVal = 1 - scaleVal;
                    bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                }
                ProgressEndCheck();
            }
        }
    }

    public void onDragShamp()
    {

        if (rub[curID])
        {
            curObj.getMousePosition();
        }
    }



    public void EndDrag()
    {
        if (rub[curID])
        {
            StopParticle();
            settingMngr.StopSounds();

            curObj.transform.position = Pos;
            curObj.SetRotation(0, 0, 0);
            if (cleanObjDragSprs.Length > 0 && cleanObjDragSprs[curID] != null)
            {curObj.SetSprite(mySpr, 100, true);}

            if (cleanObjAnimators.Length > 0 && cleanObjAnimators[curID] != null)
            {cleanObjAnimators[curID].EnableAnimation(false);}
        }
    }

    public void EndDragShamp()
    {
        // A drop within 7 units of the paste parent hides the tube and plays AnimShamp, which
        // advances the step; a farther drop snaps it back.
        dist = curObj.getDistance(shamppastParent);

        print(dist);
        if (dist < 7)
        {
            curObj.EnableDrag(false);
            curObj.SetActive(false);

            StartCoroutine(AnimShamp());
        }
        else
        {
            curObj.SetPosition(Pos);

        }
        settingMngr.StopSounds();

        // The position is reset on both branches, so after a successful drop the hidden tube is
        // back at its start.
        curObj.transform.position = Pos;
        settingMngr.DropSnd();
    }

    public void EndDragZoom()
    {
        // Zoom mode counts discrete finds: each active dustMinus piece within 1.5 of the tool on
        // release is hidden, a reward particle plays at it, and scaleVal grows by one over the
        // count. With 4 pieces, four finds reach 1.0 and pass the 0.98 threshold.
        if (cleanId == 5)
        {
            if (curID == 0)
            {
                for (int i = 0; i < dustMinus.Length; i++)
                {
                    dist = curObj.getDistance(dustMinus[i]);

                    print(dist);
                    if (dist < 1.5f && dustMinus[i].activeSelf)
                    {
                        dustMinus[i].SetActive(false);
                        rewP.gameObject.SetPosition(dustMinus[i]);
                        rewP.Play();
                        settingMngr.RevealSnd();
                        scaleVal += 1f / dustMinus.Length;
                        bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                        loader.SetActive(true);
                        
                    }
                    ProgressEndCheck();
                }
            }
        }
        
    }

    /// <summary>
    /// The pastes are walked in order: each active one grows over 0.5 s, and animShamp moves to the
    /// next only if that one is active, so each active paste costs 0.5 s plus 0.5 s per move.
    /// </summary>
    IEnumerator AnimShamp()
    {
        animShamp.SetActive(true);
        animShamp.SetPosition(shampPastes[0]);
        for (int i=0;i< shampPastes.Length; i++)
        {
            if (shampPastes[i].activeSelf)
            {
                shampPastes[i].scaleTo(1, 1, 1, 0.5f);
                yield return new WaitForSeconds(0.5f);
                if(i+1 != shampPastes.Length && shampPastes[i + 1].activeSelf)
                {
                    animShamp.moveTo(animShamp, shampPastes[i + 1], 0.5f);
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }

        // The step advances here without touching rub or scaleVal, unlike in ProgressEndCheck.
        curStep++;
        animShamp.SetActive(false);
        checkCleaningEnd();
        
    }

    void StopParticle()
    {
        if (cleanParticles.Length>0 && cleanParticles[curID] != null)
        { cleanParticles[curID].gameObject.SetActive(false);}
        
    }

    void setSounds(int n)
    {
        settingMngr.PlayParticleSnd(n);
    }

    void ProgressEndCheck()
    {
        // Using 0.98 rather than 1 lets float sums such as three thirds or many small fades still
        // end the step. On completion the tool is released and hidden, the bar is reset to a
        // sliver, and the next step is enabled.
        if (rub[curID] && scaleVal >= 0.98f)
        {
            EndDrag();
            if (curID == 0)
                showerMode++;
            curStep++;
            scaleVal = 0;
            rub[curID] = false;
            loader.SetActive(false);
            bar.transform.localScale = new Vector3(0.01f, 1, 1);
            curObj.SetActive(false);
            checkCleaningEnd();
        }
    }

    void checkCleaningEnd()
    {
        // Reaching the end of the order wraps curStep to 0 before LevelEnd, so a later StartClean
        // begins from the first tool.
        if (curStep >= cleaningOrder.Length)
        {
            curStep = 0;
            LevelEnd();
        }
        else
        {
            if (isIconClean)
                EnableBtn();
            else
                EnableObj(cleanOrderAry[curStep]);
        }
    }

    public void EnableObj(int n)
    {
        cleanObjs[n].SetActive(true);
        cleanObjs[n].EnableDrag(true);
        cleanObjs[n].popUp(0, 1, 0.7f);
        // Setting rub[n] is what lets BeginDrag and onDrag act on tool n; in icon mode the icon's
        // drag is turned off at the same time.
        rub[n] = true;
        if (isIconClean)
            cleanIconBtn[n].EnableDrag(false);

        settingMngr.BtnClickSnd();

        if (isPopupAvailable)
        {
            // Popups are optional per tool, and nothing shows unless isPopupAvailable is set and
            // the slot for n is filled.
            if (popups.Length > 0 && popups[n] != null)
                popups[n].SetActive(true);
        }
    }

    void LevelEnd()
    {
        DoInvoke();
        panel.popUp(1, 0, 1);
    }

    void DoInvoke()
    {
        // With isLastHide the object is deactivated before OnComplete fires; the listeners still
        // run because Invoke calls them synchronously.
        gameObject.EnableDrag(false);
        if (isLastHide)
            gameObject.SetActive(false);
        OnComplete.Invoke();
    }

    public void LevelFinished()
    {
        // The end buttons are shown here; hAd is optional and skipped when unassigned.
        nextBtn.SetActive(true);
        settingMngr.LevelFinishSnd();
        if (hAd != null)
            hAd.SetActive(true);
        moreBtn.SetActive(true);
    }
}
