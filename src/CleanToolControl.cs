/*
 * Runs a drag-to-clean mini-game. A tool is dragged over dirt objects, and the dirt fades, fills
 * in or falls away under physics, while a bar's x-scale tracks overall progress. Start must run
 * before any drag in rigidbody mode, because it builds the per-dust arrays, and ShowTool must run
 * before any drag, because it sets isCleanStart and collects the shampoo and blood children.
 * BeginDrag, onDrag and EndDrag share curObj, Pos and scaleVal. Once scaleVal reaches loadingend
 * while the loader is shown, ProgressEndCheck stops the drag and LevelEnd either opens a shampoo
 * stage or finishes by invoking OnComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CleanToolControl : MonoBehaviour
{
    public GameObject nextBtn, moreBtn, doneBtn, hAd, arrow, hand, loader, bar, toolHit, animator, shamppastParent, bloodParent, animShamp;
    public GameObject runObj, myPopup, myPart, startPos;
    public Transform dragParent;
    public DreamControl dreamCtrl;
    /// <summary>
    /// cleanId picks behaviour: 0 resets rotation on drag start and counts showerMode, 1 opens the
    /// shampoo stage on completion and then becomes 2, and 5 enables EndDragZoom.
    /// </summary>
    public int soundIndex, cleanId, particleEmitRate;
    public float hitValue, fadeValue;
    public bool defaultStart, isParticleOnType, isPlusMode, isFirstMove, isLastMove, isLastHide, isRigBodyMode, isVibrate;
    public ParticleSystem rewP, cleanParticle;
    public Sprite dragSpr;
    public GameObject[] dust, dust1;
    public EyeBlinkControl[] eyes;
    [Header("End More Settings")]
    public UnityEvent OnComplete;
    /// <summary>
    /// childIndex and tempParent hold the tool's original hierarchy position while it is reparented
    /// under dragParent.
    /// </summary>
    int curStep, showerMode, childIndex;
    /// <summary>
    /// scaleVal is the shared progress value that drives the bar and ProgressEndCheck, and it is
    /// reset to 0 on completion.
    /// </summary>
    float dist, dustRigCount, scaleVal;
    bool isCleanStart;
    Vector3 Pos;
    Sprite mySpr;
    Transform tempParent;
    /// <summary>
    /// curObj is set only by BeginDrag or BeginDragShamp, so handlers that use it need a drag to
    /// have begun first.
    /// </summary>
    GameObject curObj, curHitObj, endObj;
    float[] dustHitTimes;
    Rigidbody2D[] dustRigs;
    GameObject[] shampPastes, bloods;
    /// <summary>
    /// Completion needs 0.98 rather than exactly 1, so rounding in the fade sums cannot block the
    /// end.
    /// </summary>
    float rigBodyHitTime = 1, loadingend = 0.98f;
    void Start()
    {
        // dustHitTimes and dustRigs are parallel to dust by index, and the rigidbody branch of
        // onDrag relies on them being built here.
        if (isRigBodyMode)
        {
            dustHitTimes = new float[dust.Length];
            dustRigs = new Rigidbody2D[dust.Length];
            for (int i = 0; i < dustRigs.Length; i++)
            {
                dustRigs[i] = dust[i].GetComponent<Rigidbody2D>();
            }
        }
        if (defaultStart)
        {
            // The tool tweens in from startPos and calls StartCleanTool by name when the tween
            // ends.
            if (isFirstMove)
                gameObject.moveFromEffect(startPos, iTween.EaseType.easeOutBack, 1, gameObject, "StartCleanTool");
            else
                StartCleanTool();
        }
    }
    public void StartCleanTool()
    {
        // With a popup assigned, only the popup is shown and ShowTool is not called here.
        if (myPopup != null)
            myPopup.SetActive(true);
        else
            ShowTool();
    }
    public void ShowTool()
    {
        gameObject.SetActive(true);
        gameObject.VisibleObj(true);
        isCleanStart = true;
        // endObj is the target of the hand hint: the first dust, otherwise the first shampoo
        // paste, and with neither there is no hint.
        if (dust.Length > 0)
            endObj = dust[0];
        else if (shamppastParent != null)
        {
            // The array is sized to the child count before getObjectsFromGroup fills it.
            shampPastes = new GameObject[shamppastParent.transform.childCount];
            shampPastes.getObjectsFromGroup(shamppastParent);
            endObj = shampPastes[0];
        }
        if (bloodParent != null)
        {
            // onDragFinger indexes bloods with the shampPastes index, so both groups need at least
            // as many entries as there are pastes.
            bloods = new GameObject[bloodParent.transform.childCount];
            bloods.getObjectsFromGroup(bloodParent);
        }
        if (endObj != null)
        {
            hand.arrowhandAnim(gameObject, endObj, 1);
        }
    }
    void Update()
    {
       
    }
    public void BeginDrag()
    {
        if (isCleanStart)
        {
            hand.HideHand();
            curObj = gameObject;
            // The start position is saved so EndDrag can snap the tool back.
            Pos = curObj.transform.position;
            loader.SetActive(true);
            setSounds();
            if (cleanId == 0)
                curObj.SetRotation(0, 0, 0);
            if (cleanParticle!=null)
                cleanParticle.gameObject.SetActive(true);
            if (dragSpr != null)
            {
                // The original sprite is kept so EndDrag can restore it.
                mySpr = curObj.GetSprite();
                curObj.SetSprite(dragSpr, 100 , true);
            }
            if (animator!=null)
                animator.EnableAnimation(true);
            // Distance checks use curHitObj, so a separate toolHit lets the hit point differ from
            // the dragged object.
            if (toolHit != null)
                curHitObj = toolHit;
            else
                curHitObj = curObj;
            if (dragParent != null)
            {
                // Parent and sibling index are saved so EndDrag can put the tool back in the same
                // place in the hierarchy.
                childIndex = curObj.transform.GetSiblingIndex();
                tempParent = curObj.transform.parent;
                curObj.transform.SetParent(dragParent);
            }

        }

    }
    /// <summary>
    /// Only records the object supplied by the caller and its position; no sound, loader or sprite
    /// change happens here.
    /// </summary>
    public void BeginDragShamp(GameObject obj)
    {
        if (isCleanStart)
        {
            hand.HideHand();
            curObj = obj;
            Pos = curObj.transform.position;
        }
    }
    public void BeginDragfinger()
    {
        setSounds();
        runObj.SetActive(false);
        loader.SetActive(true);
        arrow.SetActive(false);
    }
    IEnumerator DestroyRigObj(int n)
    {
        // The one-second delay lets the released dust fall under physics before it is deactivated.
        yield return new WaitForSeconds(1);
        dust[n].SetActive(false);
    }
    public void onDrag()
    {
        if (isCleanStart)
        {
            curObj.getMousePosition();
            if (isRigBodyMode)
            {
                for (int i = 0; i < dust.Length; i++)
                {
                    // A dust object whose physics is already on is skipped, so each one is counted
                    // only once.
                    if (!dustRigs[i].simulated)
                    {
                        dist = curHitObj.getDistance(dust[i]);
                        if (dist < hitValue)
                        {
                            // Each drag event in range adds fadeValue; with fadeValue 0.25 and a
                            // threshold of 1, four events reach 1.0 and the fifth turns physics
                            // on.
                            if (dustHitTimes[i] < rigBodyHitTime)
                            {
                                dustHitTimes[i] += fadeValue;
                            }
                            else
                            {
                                dustRigs[i].simulated = true;
                                dustRigCount++;
                                // dustRigCount is a float, so this is real division: 3 released
                                // out of 4 gives 0.75.
                                scaleVal = dustRigCount / dust.Length;
                                print(dustRigCount);
                                bar.transform.localScale = new Vector3(scaleVal , 1, 1);
                                StartCoroutine(DestroyRigObj(i));
                                ProgressEndCheck();
                            }
                        }
                    }
                }
            }
            else
            if (!isPlusMode)
            {
                for (int i = 0; i < dust.Length; i++)
                {
                    if (dust[i].getAlpha() > 0)
                    {
                        dist = curHitObj.getDistance(dust[i]);
                        if (dist < hitValue)
                        {
                            if (cleanParticle != null && !isParticleOnType)
                                cleanParticle.Emit(particleEmitRate);
                            EyeClose();
                            // Each dust in range loses fadeValue alpha per drag event, while dust1
                            // at the same index gains it, so dust1 must be at least as long as
                            // dust.
                            dust[i].setAlpha(dust[i].getAlpha() - fadeValue);
                            if (dust1.Length > 0)
                                dust1[i].setAlpha(dust1[i].getAlpha() + fadeValue);
                            // Progress is 1 minus dust.getAlpha() over the dust count; with four
                            // dust objects and a getAlpha of 1, the bar scales to 0.75.
                            scaleVal = dust.getAlpha() / dust.Length;
                            scaleVal = 1 - scaleVal;
                            bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            if (myPart!=null)
                                myPart.setAlpha(scaleVal);
                            ProgressEndCheck();
                        }
                    }
                }
            }
            else
            {
                // Plus mode runs the other way: dust alpha rises toward 1, dust1 fades, and
                // progress is not inverted.
                for (int i = 0; i < dust.Length; i++)
                {
                    if (dust[i].getAlpha() < 1)
                    {
                        dist = curHitObj.getDistance(dust[i]);
                        if (dist < hitValue)
                        {
                            if (cleanParticle != null && !isParticleOnType)
                                cleanParticle.Emit(particleEmitRate);
                            EyeClose();
                            dust[i].setAlpha(dust[i].getAlpha() + fadeValue);
                            if (dust1.Length > 0 )
                                dust1[i].setAlpha(dust1[i].getAlpha() - fadeValue);
                            scaleVal = dust.getAlpha() / dust.Length;
                            bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            if (myPart != null)
                                myPart.setAlpha(scaleVal);
                            ProgressEndCheck();
                        }
                    }
                }
            }
        }
    }
    public void onDragFinger()
    {
        // Uses a fixed 0.5 radius instead of hitValue, and fades the blood at the same index
        // together with the paste.
        runObj.getMousePosition();
        for (int i = 0; i < shampPastes.Length; i++)
        {
            if (shampPastes[i].getAlpha() > 0)
            {
                dist = runObj.getDistance(shampPastes[i]);
                if (dist < 0.5f)
                {
                    shampPastes[i].setAlpha(shampPastes[i].getAlpha() - fadeValue);
                    bloods[i].setAlpha(bloods[i].getAlpha() - fadeValue);
                    scaleVal = shampPastes.getAlpha() / shampPastes.Length;
                    scaleVal = 1 - scaleVal;
                    bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                }
                // This check runs for every paste that is still visible, even when the finger is
                // out of range.
                ProgressEndCheck();
            }
        }
    }
    void StartVibrate()
    {
        // Started with a long duration. EndDrag and EndDragFinger cancel it when the drag stops
        // and isVibrate is set.
        Vibration.Vibrate(10000);
    }
    void CancenVibrate()
    {
        Vibration.Cancel();
    }
    public void onDragShamp()
    {
        curObj.getMousePosition();
    }
    /// <summary>
    /// Undoes everything BeginDrag changed: particles, sprite, animation, vibration, eyes, sound,
    /// parent, position and rotation. ProgressEndCheck also calls it.
    /// </summary>
    public void EndDrag()
    {
        if (isCleanStart)
        {
            if (cleanParticle != null)
                cleanParticle.gameObject.SetActive(false);
            if (dragSpr != null)
                curObj.SetSprite(mySpr, 100, true);
            if (animator!=null)
                animator.EnableAnimation(false);
            if (isVibrate)
                CancenVibrate();
            EyeOpen();
            SettingsManager.Instance.StopSounds();
            if (dragParent!=null)
            {
                curObj.transform.SetParent(tempParent);
                curObj.transform.SetSiblingIndex(childIndex);
            }
            curObj.transform.position = Pos;
            curObj.SetRotation(0 , 0, 0);
        }
    }
    public void EndDragShamp()
    {
            // A drop within hitValue of the paste group hides the shampoo and starts AnimShamp;
            // either way the shampoo returns to its saved position.
            dist = curObj.getDistance(shamppastParent);
            if (dist < hitValue)
            {
                curObj.EnableDrag(false);
                curObj.VisibleObj(false);
                SettingsManager.Instance.DropSnd();
                StartCoroutine(AnimShamp());
            }
            else
            {
                curObj.SetPosition(Pos);
            }
            SettingsManager.Instance.StopSounds();
        curObj.transform.position = Pos;
    }
    public void EndDragFinger()
    {
        if (isVibrate)
            CancenVibrate();
        SettingsManager.Instance.StopSounds();
    }
    public void EndDragZoom()
    {
        // Each release removes every active dust under curObj and adds 1/count to progress, so
        // with 4 dust each adds 0.25 and the fourth reaches 1.0.
        if (cleanId == 5)
        {
            for (int i = 0; i < dust.Length; i++)
            {
                dist = curObj.getDistance(dust[i]);
                if (dist < hitValue && dust[i].activeSelf)
                {
                    dust[i].SetActive(false);
                    rewP.gameObject.SetPosition(dust[i]);
                    rewP.Play();
                    SettingsManager.Instance.RevealSnd();
                    scaleVal +=  1f/dust.Length;
                    bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                    // The loader is switched on here because ProgressEndCheck only completes while
                    // the loader is active.
                    loader.SetActive(true);
                }
                ProgressEndCheck();
            }
        }
    }
    IEnumerator AnimShamp()
    {
        animShamp.SetActive(true);
        animShamp.SetPosition(shampPastes[0]);
        // Visits the pastes in order, scaling each active one up over 0.7 s and moving the shampoo
        // animation to the next active one, then ends the stage.
        for (int i = 0; i < shampPastes.Length; i++)
        {
            if (shampPastes[i].activeSelf)
            {
                shampPastes[i].scaleTo(1, 1, 1, 0.7f);
                yield return new WaitForSeconds(0.7f);
                if (i+1 != shampPastes.Length && shampPastes[i + 1].activeSelf)
                {
                    animShamp.moveTo(animShamp, shampPastes[i + 1], 0.7f);
                    yield return new WaitForSeconds(0.7f);
                }
            }
        }
        isCleanStart = false;
        curObj.VisibleObj(true);
        curObj.EnableDrag(false);
        animShamp.SetActive(false);
        LevelEnd();
    }
    void setSounds()
    {
        SettingsManager.Instance.PlayParticleSnd(soundIndex);
        if (isVibrate)
            StartVibrate();
    }
    void EyeClose()
    {
        if (eyes.Length > 0)
        {
            for (int i = 0; i < eyes.Length; i++)
            {
                if (!eyes[i].isEyeClose)
                    eyes[i].CloseEye();
            }
        }
    }
    void EyeOpen()
    {
        if (eyes.Length > 0)
        {
            for (int i = 0; i < eyes.Length; i++)
            {
                if (eyes[i].isEyeClose)
                    eyes[i].OpenEye();
            }
        }
    }
    void ProgressEndCheck()
    {
        // Switching the loader off below makes this block run at most once per stage, even though
        // drag handlers call it on every hit.
        if (scaleVal >= loadingend && loader.activeSelf)
        {
            EndDrag();
            if (cleanId == 0)
                showerMode++;
            curStep++;
            scaleVal = 0;
            if (!isPlusMode)
                dust.setAlpha(0f);
            if (dreamCtrl != null)
                dreamCtrl.ShowDream();
            loader.SetActive(false);
            bar.transform.localScale = new Vector3(0.01f, 1, 1);
            curObj.EnableDrag(false);
            isCleanStart = false;
            LevelEnd();
        }
    }
    void LevelEnd()
    {
        DoInvoke();
    }
    void DoInvoke()
    {
        // The first completion with cleanId 1 opens the shampoo stage; changing cleanId to 2 sends
        // the next completion down the finishing path.
        if (cleanId == 1)
        {
            cleanId = 2;
            arrow.SetPositionAndVisible(shampPastes[0], true);
            shamppastParent.EnableDrag(true);
        }
        else
        if (isLastHide)
            if (isLastMove)
                gameObject.moveToEffect(gameObject, startPos, iTween.EaseType.easeInBack, 1, gameObject, "DoInvoke1");
            else
            {
                curObj.SetActive(false);
                DoInvoke1();
            }
        else
            DoInvoke1();


        // Runs on every branch, so dragging of this object is switched off at every completion.
        gameObject.EnableDrag(false);
    }
    void DoInvoke1()
    {
        OnComplete.Invoke();
    }
    public void LevelFinished1()
    {
        // hAd is optional, while nextBtn and moreBtn must be assigned.
        nextBtn.SetActive(true);
        SettingsManager.Instance.LevelFinishSnd();
        if (hAd!= null)
            hAd.SetActive(true);
        moreBtn.SetActive(true);
    }
}
