/*
 * Runs one scratch-off tool. The object is dragged over a scratch card, the erase progress
 * reported by EraseProgress fills a bar, and once the bar passes full the tool finishes and
 * OnComplete fires. Start either tweens the tool in or leaves it waiting for StartStratchTool.
 * Until ShowTool sets isCleanStart, every drag callback does nothing. BeginDrag stores the
 * position, parent and sibling index that EndDrag restores, and ProgressEnd clears isCleanStart so
 * the tool ignores any later drag.
 */
using UnityEngine;
using UnityEngine.Events;

public class MyStratchControl : MonoBehaviour
{
    public DreamControl dreamCtrl;
    public GameObject loader, bar, nextBtn, startPos, hand, arrow, animator, myPart;
    public bool isDefaultStart, isFirstMove, isLastHide, isLastMove;
    public int stratchId, soundIndex;
    public float rotZ, stratchExtraVal;
    public Transform dragParent;
    public ParticleSystem rewP;
    public Sprite dragSpr, endSpr;
    public EyeBlinkControl[] eyes;
    public GameObject[] enableObjs;
    public ScratchCardManager CardManager;
    public EraseProgress EraseProgress;
    public UnityEvent OnComplete;

    #region Private Variables

    GameObject curObj;
    int childIndex;
    float startRotZ;
    bool isCleanStart;
    Vector3 Pos;
    Sprite mySpr;
    Transform tempParent;

    #endregion


    #region Functions

    // Use this for initialization
    void Start()
    {
        // This setting applies to the whole application, not only to this object.
        Application.targetFrameRate = 60;

        // OnEraseProgress is the only caller of ProgressEnd, so this subscription is the sole
        // route to completing the tool.
        EraseProgress.OnProgress += OnEraseProgress;

        // The resting angle is captured before any drag so that EndDrag can undo the tilt to rotZ
        // that BeginDrag applies.
        startRotZ = gameObject.transform.eulerAngles.z;
        if (isDefaultStart == true)
        {
            if (isFirstMove)
            {
                // iTween calls StartStratchTool by name when the move finishes, so renaming that
                // method breaks this start path.
                gameObject.moveFromEffect(startPos, iTween.EaseType.easeOutBack, 1, gameObject, "StartStratchTool");
            }
            else
            {
                StartStratchTool();
            }
        }
        else
        {
            // On this path ShowTool is not called, so isCleanStart stays false and drags are
            // ignored until StartStratchTool is called from outside; the card is deactivated 0.1 s
            // later rather than at once.
            Invoke("HideCardManager", 0.1f);
        }
    }

    void HideCardManager()
    {
        CardManager.gameObject.SetActive(false);
    }

    //Show Tool function after the moving animation of game object
    public void StartStratchTool()
    {
        ShowTool();
    }

    //Show Tool function after the moving animation of game object
    void ShowTool()
    {
        gameObject.SetActive(true);
        gameObject.VisibleObj(true);

        // This enables BeginDrag, onDrag and EndDrag, and it stays true until ProgressEnd clears
        // it.
        isCleanStart = true;

        if (CardManager.ImageCard != null)
        {
            hand.arrowhandAnim(gameObject, CardManager.ImageCard, 1f);
        }

        if (arrow != null && CardManager.ImageCard != null && stratchId != 1)
        {
            arrow.SetPosition(CardManager.ImageCard);
            arrow.SetActive(true);
        }

        if (enableObjs.Length > 0)
        {
            enableObjs.Active(true);
        }
    }

    public void BeginDrag()
    {
        if (isCleanStart == true)
        {
            // The card is active only between BeginDrag and EndDrag, so scratching can only happen
            // during a drag.
            CardManager.gameObject.SetActive(true);
            hand.HideHand();

            if (arrow != null)
            {
                arrow.SetActive(false);
            }

            if (loader.activeSelf == false)
            {
                loader.SetActive(true);
            }

            curObj = this.gameObject;
            Pos = curObj.transform.position;

            loader.SetActive(true);
            setSounds();

            curObj.SetRotation(0, 0, rotZ);

            if (dragSpr != null)
            {
                // The original sprite is saved only when a drag sprite exists, which matches the
                // restore condition in EndDrag.
                mySpr = curObj.GetSprite();
                curObj.SetSprite(dragSpr);
            }

            if (animator != null)
            {
                animator.EnableAnimation(true);
            }

            if (dragParent != null)
            {
                // The parent and sibling index are saved so that EndDrag can put the tool back
                // exactly where it was in the hierarchy.
                childIndex = curObj.transform.GetSiblingIndex();
                tempParent = curObj.transform.parent;
                curObj.transform.SetParent(dragParent);
            }
        }
    }

    public void onDrag()
    {
        if (isCleanStart == true)
        {
            curObj.getMousePosition();
        }
    }

    public void EndDrag()
    {
        if (isCleanStart == true)
        {
            CardManager.gameObject.SetActive(false);

            if (dragSpr != null)
            {
                curObj.SetSprite(mySpr);
            }

            if (animator != null)
            {
                animator.EnableAnimation(false);
            }

            EyeOpen();
            SettingsManager.Instance.StopSounds();

            if (dragParent != null)
            {
                curObj.transform.SetParent(tempParent);
                curObj.transform.SetSiblingIndex(childIndex);
            }
            // The position and angle are restored even after a successful scratch, so the tool
            // always snaps back to where BeginDrag found it.
            curObj.transform.position = Pos;
            curObj.SetRotation(0, 0, startRotZ);
        }
    }

    void ProgressEnd()
    {
        // EndDrag has to run while isCleanStart is still true; if the flag were cleared first,
        // EndDrag would skip the restore.
        EndDrag();

        if (endSpr != null)
        {
            curObj.SetSprite(endSpr);
        }

        if (dreamCtrl != null)
        {
            dreamCtrl.ShowDream();
        }
        SettingsManager.Instance.RevealSnd();
        if (rewP != null)
        {
            rewP.Play();
        }

        CardManager.ImageCard.SetActive(false);
        CardManager.gameObject.SetActive(false);
        loader.SetActive(false);
        bar.transform.localScale = new Vector3(0.01f, 1, 1);

        curObj.EnableDrag(false);
        // From here on every drag callback is ignored, and dragging is also switched off on the
        // tool.
        isCleanStart = false;

        LevelEnd();
    }

    void LevelEnd()
    {
        DoInvoke();
    }

    /// <summary>
    /// This chooses how the tool leaves. With isLastHide and isLastMove it tweens back to startPos
    /// and hides when the tween calls DoInvokeWithHide. With isLastHide alone it hides at once.
    /// Otherwise it stays visible. OnComplete fires in all three cases.
    /// </summary>
    void DoInvoke()
    {
        gameObject.EnableDrag(false);
        if (isLastHide)
        {
            if (isLastMove)
            {
                gameObject.moveToEffect(gameObject, startPos, iTween.EaseType.easeInBack, 1, gameObject, "DoInvokeWithHide");
            }
            else
            {
                DoInvokeWithHide();
            }
        }
        else
        {
            DoInvoke1();
        }
    }

    void DoInvokeWithHide()
    {
        gameObject.SetActive(false);
        DoInvoke1();
    }

    void DoInvoke1()
    {
        OnComplete.Invoke();
    }

    public void LevelFinished1()
    {
        nextBtn.SetActive(true);
        SettingsManager.Instance.LevelFinishSnd();
    }
    #endregion


    #region Audio Function Call
    void setSounds()
    {
        SettingsManager.Instance.PlayParticleSnd(soundIndex);
    }

    /// <summary>
    /// Eyes that are already closed are skipped, because this runs on every positive progress
    /// event.
    /// </summary>
    void EyeClose()
    {
        if (eyes.Length > 0)
        {
            for (int i = 0; i < eyes.Length; i++)
            {
                if (eyes[i].isEyeClose == false)
                {
                    eyes[i].CloseEye();
                }
            }
        }
    }

    void EyeOpen()
    {
        if (eyes.Length > 0)
        {
            for (int i = 0; i < eyes.Length; i++)
            {
                if (eyes[i].isEyeClose == true)
                {
                    eyes[i].OpenEye();
                }
            }
        }
    }

    /// <summary>
    /// While the bar is at most 1 wide, its width is set to progress + stratchExtraVal. The first
    /// positive event after the width exceeds 1 finishes the scratch. For example, with
    /// stratchExtraVal 0.1 a progress of 0.95 gives width 1.05 and sets myPart alpha to -0.05; the
    /// next positive event then sees 1.05 &gt; 1 and calls ProgressEnd. A progress of 0 is ignored.
    /// </summary>
    public void OnEraseProgress(float progress)
    {
        if (progress > 0)
        {
            if (bar.transform.localScale.x <= 1)
            {
                EyeClose();

                if (myPart != null)
                {
                    myPart.setAlpha(1 - (progress + stratchExtraVal));
                }
                bar.transform.localScale = new Vector3(progress + stratchExtraVal, 1, 1);
            }
            else
            {
                bar.transform.localScale = new Vector3(0, 1, 1);
                loader.SetActive(false);
                ProgressEnd();
            }
        }
    }
    #endregion
}
