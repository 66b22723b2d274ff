/*
 * Drives a wipe tool: the player drags this object inside a rectangle, and each move near an item
 * in the dust set fades it out, or in when isPlusMode is set, by fadeValue. A parallel item in
 * dust1 fades the opposite way. Progress is worked out from the set's alpha and drives the bar's
 * width and myPart's alpha. When progress reaches 0.98, the round ends and
 * activities[activityCount] is invoked. ShowTool uses activityCount to choose the item set and
 * direction for each round, and GotoActivity advances it, so each later start runs the next
 * round's setup.
 */
using UnityEngine;
using UnityEngine.Events;

public class DragLimitControl : MonoBehaviour
{
    /// <summary>
    /// The set being worked on, which ShowTool swaps in from the dustGroup arrays. dust1 is indexed
    /// in step with dust, so when it is non-empty it needs at least as many entries as dust.
    /// </summary>
    public GameObject[] dust;
    public GameObject[] dust1;
    public GameObject hand, loader, bar, toolHit;
    public GameObject[] enableObjs;
    public ParticleSystem cleanParticle;
    public GameObject myPart;
    public GameObject[] dustGroup, dustGroup1, dustGroup2, dustGroup3;
    public EyeBlinkControl[] eyes;
    /// <summary>
    /// isPlusMode makes dust items fade in instead of out; ShowTool overwrites it for activityCount
    /// 0 to 3. isParticleOnType stops the per-hit particle bursts.
    /// </summary>
    public bool defaultStart, isResetPosition, isPlusMode, isParticleOnType;
    public int soundIndex;
    public int particleEmitRate, activityCount;
    /// <summary>
    /// Bounds of the rectangle the tool may move in, in world units: x between leftL and rightL, y
    /// between downL and upL.
    /// </summary>
    public float rightL, leftL, upL, downL;
    public float cleanHitValue, fadeValue;
    /// <summary>
    /// Distance below which the hit point counts as touching an item. fadeValue is the alpha change
    /// applied on each qualifying drag call.
    /// </summary>
    public float hitValue;
    public UnityEvent[] activities;

    private int curId;
    private float dist, posY, scaleVal;
    private bool isCleanStart;
    private string curName;
    private Vector3 startPos;
    private Sprite curSpr;
    private GameObject curObj, curHitObj, endObj;


    // Use this for initialization
    void Start()
    {
        gameObject.EnableDrag(false);
        if (defaultStart)
        {
            StartTool();
        }

        print(gameObject.transform.position);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartTool()
    {
        ShowTool();
    }

    void ShowTool()
    {
        gameObject.SetActive(true);
        ExtensionMethods.VisibleObj(gameObject, true);
        isCleanStart = true;

        if (enableObjs.Length > 0)
            ExtensionMethods.Active(enableObjs, true);

        // Round setup by index: 0 keeps the current set and fades out; 1 uses dustGroup and fades
        // in; 2 uses dustGroup1 and fades out; 3 uses dustGroup, pairs it with dustGroup2 and
        // fades in. Any other value leaves both set and mode unchanged.
        if (activityCount == 0)
        {
            isPlusMode = false;
        }
        else if (activityCount == 1)
        {
            dust = dustGroup;
           
            isPlusMode = true;
        }
        else if (activityCount == 2)
        {
            dust = dustGroup1;
           
            isPlusMode = false;
        }

        else if (activityCount == 3)
        {
            dust = dustGroup;
            dust1 = dustGroup2;
            isPlusMode = true;
        }

        // The hint points at the first item of this round's set, chosen above.
        if (dust.Length > 0)
            endObj = dust[0];

        if (endObj != null)
            ExtensionMethods.arrowhandAnim(hand, gameObject, endObj, 1);
    }

    /// <summary>
    /// Only works while a round is running. It plays the loop sound, shows the loader and particle,
    /// and records startPos for EndDragObj.
    /// </summary>
    public void BeginDragObj(GameObject obj)
    {
        if (isCleanStart)
        {
            hand.HideHand();
            setSounds();
            curObj = obj;
            startPos = obj.transform.position;
            loader.SetActive(true);
            if (obj.NameCheck())
            {
                curId = int.Parse(obj.name);
            }

            if (cleanParticle != null)
                cleanParticle.gameObject.SetActive(true);

            // Distances are measured from toolHit when one is assigned, so a separate point on the
            // tool can do the wiping. Otherwise the dragged object itself is used.
            if (toolHit != null)
                curHitObj = toolHit;
            else
                curHitObj = curObj;

        }
    }

    public void DragObj()
    {
        if (isCleanStart)
        {
            // The object follows the pointer only while it is strictly inside the rectangle. The
            // clamps below keep it 0.1 inside each edge, so it never gets stuck on a border.
            // Example: with rightL 5, a pointer at x 6 leaves the object at x 4.9.
            if (curObj.transform.position.x > leftL && curObj.transform.position.x < rightL && curObj.transform.position.y > downL && curObj.transform.position.y < upL)
            {
                curObj.getMousePosition();
                if (curObj.transform.position.x >= rightL)
                {
                    curObj.transform.position = new Vector3(rightL - 0.1f, curObj.transform.position.y, curObj.transform.position.z);
                }

                if (curObj.transform.position.x <= leftL)
                {
                    curObj.transform.position = new Vector3(leftL + 0.1f, curObj.transform.position.y, curObj.transform.position.z);
                }

                if (curObj.transform.position.y >= upL)
                {
                    curObj.transform.position = new Vector3(curObj.transform.position.x, upL - 0.1f, curObj.transform.position.z);
                }

                if (curObj.transform.position.y <= downL)
                {
                    curObj.transform.position = new Vector3(curObj.transform.position.x, downL + 0.1f, curObj.transform.position.z);
                }

                

                if (!isPlusMode)
                {
                    // Every item within range is faded in the same call, so one stroke over
                    // overlapping items clears several at once. Items already at alpha 0 are
                    // skipped.
                    for (int i = 0; i < dust.Length; i++)
                    {
                        if (dust[i].getAlpha() > 0)
                        {
                            dist = curHitObj.getDistance(dust[i]);
                            if (dist < hitValue)
                            {
                                if (cleanParticle != null && !isParticleOnType)
                                {
                                    cleanParticle.Emit(particleEmitRate);
                                }
                                EyeClose();
                                dust[i].setAlpha(dust[i].getAlpha() - fadeValue);
                                if (dust1.Length > 0)
                                    dust1[i].setAlpha(dust1[i].getAlpha() + fadeValue);
                                // scaleVal becomes 1 minus dust.getAlpha() divided by the number
                                // of items. It sets the bar's x-scale and myPart's alpha, and
                                // ProgressEndCheck tests it.
                                scaleVal = dust.getAlpha() / dust.Length;
                                scaleVal = 1 - scaleVal;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                                if (myPart != null)
                                    myPart.setAlpha(scaleVal);

                                ProgressEndCheck();
                            }
                        }
                    }
                }
                else if (isPlusMode)
                {
                    for (int i = 0; i < dust.Length; i++)
                    {
                        // In plus mode, items already at alpha 1 or more are skipped. Progress is
                        // the same ratio without the 1 minus, so the bar grows as items fade in.
                        if (dust[i].getAlpha() < 1)
                        {
                            dist = curHitObj.getDistance(dust[i]);

                            if (dist < hitValue)
                            {
                                if (cleanParticle != null && !isParticleOnType)
                                {
                                    cleanParticle.Emit(particleEmitRate);
                                }
                                EyeClose();
                                dust[i].setAlpha(dust[i].getAlpha() + fadeValue);
                                if (dust1.Length > 0)
                                    dust1[i].setAlpha(dust1[i].getAlpha() - fadeValue);
                                scaleVal = dust.getAlpha() / dust.Length;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                                if (myPart != null)
                                    myPart.setAlpha(1 - scaleVal);

                                ProgressEndCheck();
                            }
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Only eyes that are open are closed, and EyeOpen only opens closed ones, so repeated calls
    /// during a drag have no further effect.
    /// </summary>
    void EyeClose()
    {
        if (eyes.Length > 0)
        {
            for (int i = 0; i < eyes.Length; i++)
            {
                if (!eyes[i].isEyeClose)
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
                if (eyes[i].isEyeClose)
                {
                    eyes[i].OpenEye();
                }
            }
        }
    }

    void ProgressEndCheck()
    {
        // The round ends at 0.98 rather than 1, so it can finish before every item has fully
        // faded. In fade-out mode, the whole set is then forced to alpha 0.
        if (isCleanStart && scaleVal >= 0.98f)
        {
            // EndDragObj runs while isCleanStart is still true, so its cleanup happens: particle
            // off, sounds stopped, optional position reset, eyes opened. Because isCleanStart is
            // cleared afterwards, the later release call does nothing.
            EndDragObj();
            scaleVal = 0;
            if (!isPlusMode)
                dust.setAlpha(0);

            SettingsManager.Instance.RevealSnd();
            loader.SetActive(false);
            // The bar is reset to a thin sliver rather than zero width.
            bar.transform.localScale = new Vector3(0.01f, 1, 1);
            curObj.EnableDrag(false);
            isCleanStart = false;
            GotoActivity();
        }
    }
    /// <summary>
    /// The event is invoked before the increment, so round n fires activities[n], and the next
    /// ShowTool sets up round n+1. activities needs an entry for every round played.
    /// </summary>
    void GotoActivity()
    {
        activities[activityCount].Invoke();
        activityCount++;
    }

    /// <summary>
    /// Undoes what BeginDragObj started. When isResetPosition is set, the tool goes back to where
    /// the drag began.
    /// </summary>
    public void EndDragObj()
    {
        if (isCleanStart)
        {
            if (cleanParticle != null)
            {
                cleanParticle.gameObject.SetActive(false);
            }
            SettingsManager.Instance.StopSounds();
            if (isResetPosition)
            {
                curObj.transform.position = startPos;
            }
            EyeOpen();
        }
    }

    /// <summary>
    /// Starts the looping clean sound chosen by soundIndex. EndDragObj stops it through StopSounds.
    /// </summary>
    void setSounds()
    {
        SettingsManager.Instance.PlayParticleSnd(soundIndex);
    }
}
