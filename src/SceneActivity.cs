/*
 * Runs a level's sequence of steps. stepCount indexes objs, the arrow marks the current object,
 * and GotoNextstep advances until every object has been used, then finishes the level. A dragged
 * object always returns to its start position and parent, but one dropped within hitValue of
 * dragEndObj is also deactivated. Tween helpers can call GotoActivity on completion, which runs
 * the activity chosen by the stored Grade. LevelFinished1 records progress in PlayerPrefs strings
 * and shows the next button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneActivity : MonoBehaviour
{
    public int sceneId;
    public float hitValue, moveTime;
    public GameObject nextBtn, arrow, hand, winParticle, dragEndObj, startPos, bg, moveObj;
    public Transform dragParent;
    public bool isDefaultEnableObj, isFinalLevel;

    public GameObject[] objs, popups, Doors;
    public Sprite[] bgSprs;

    #region Startup
    public string levelName;
    public UnityEvent[] activities;
    #endregion

    #region Private Variables
    int stepCount, activityCount, childIndex;
    float dist;

    Vector3 Pos;
    Sprite mySpr;
    Transform tempParent;

    GameObject curObj, curHitObj;
    #endregion

    #region Unity Functions
    // Use this for initialization
    void Start()
    {
        stepCount = 0;
        if (isDefaultEnableObj == true)
        {
            EnableObj();
        }

        if (popups.Length > 0)
        {
            popups.Active(false);
            // The popup and the background are picked by the stored Grade. When no Grade is
            // stored, the popup index defaults to 2 and the background index to 0, so both arrays
            // need enough entries.
            popups[PlayerPrefs.GetInt("Grade", 2)].SetActive(true);
        }

        if (bg != null)
        {
            bg.SetSprite(bgSprs[PlayerPrefs.GetInt("Grade", 0)]);
        }

        if (moveObj != null)
        {
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region BasicFunctions

    public void GotoNextstep()
    {
        stepCount++;
        // For example, with 3 objs the third call makes stepCount 3 and finishes the level instead
        // of enabling a fourth object.
        if (stepCount >= objs.Length)
        {
            LevelFinished1();
        }
        else
        {
            EnableObj();
        }
    }

    public void BeginDrag(GameObject obj)
    {
        curObj = obj;
        Pos = curObj.transform.position;
        hand.HideHand();
        curObj.SetRotation(0, 0, 0);

        if (dragParent != null)
        {
            // These are saved so that EndDrag can restore the original parent and sibling order
            // after the object has been dragged under dragParent.
            childIndex = curObj.transform.GetSiblingIndex();
            tempParent = curObj.transform.parent;
            curObj.transform.SetParent(dragParent);
        }
    }

    public void onDrag()
    {
        curObj.getMousePosition();
    }

    public void EndDrag()
    {
        dist = curObj.getDistance(dragEndObj);
        // A hit only hides the object; it does not advance stepCount, which is left to
        // GotoNextstep.
        if (dist < hitValue)
        {
            SettingsManager.Instance.DropSnd();
            curObj.SetActive(false);
        }

        if (dragParent != null)
        {
            curObj.transform.SetParent(tempParent);
            curObj.transform.SetSiblingIndex(childIndex);
        }
        // This runs on hits and misses alike, so even a hidden object is moved back to its start.
        curObj.transform.position = Pos;
        curObj.SetRotation(0, 0, 0);
    }

    public void EnableObj()
    {
        if (objs.Length > 0)
        {
            objs.EnableDrag(false);
            // This relies on stepCount being below objs.Length, which GotoNextstep ensures by
            // finishing the level first.
            arrow.SetPositionAndVisible(objs[stepCount]);
        }
    }

    public void ShowPopup()
    {
        SettingsManager.Instance.BtnClickSnd();
        arrow.SetActive(false);
        objs.EnableDrag(false);
        // Here popups is indexed by stepCount, whereas Start indexes it by Grade.
        popups[stepCount].SetActive(true);
    }

    public void PlayParticleSound(int n)
    {
        SettingsManager.Instance.PlayParticleSnd(n);
    }

    public void StopSounds()
    {
        SettingsManager.Instance.StopSounds();
    }

    public void MoveObj(GameObject obj)
    {
        obj.moveFromEffect(startPos, iTween.EaseType.easeOutCirc, moveTime);
    }

    public void MoveObjWithFun(GameObject obj)
    {
        obj.moveFromEffect(startPos, iTween.EaseType.easeOutCirc, moveTime, gameObject, "GotoActivity");
    }

    public void MoveToObj(GameObject obj)
    {
        obj.moveToEffect(obj, startPos, iTween.EaseType.easeInBack, moveTime);
    }

    public void MoveToObjWithFun(GameObject obj)
    {
        obj.moveToEffect(obj, startPos, iTween.EaseType.easeInBack, moveTime, gameObject, "GotoActivity");
    }

    public void ShowObj(GameObject obj)
    {
        obj.SetActive(true);
        obj.popUp(0, obj.GetScale().x, 1);
    }

    public void ShowObjWithFun(GameObject obj)
    {
        obj.SetActive(true);
        obj.popUp(0, obj.GetScale().x, 1, gameObject, "GotoActivity");
    }

    public void HideObj(GameObject obj)
    {
        obj.popUp(obj.GetScale().x, 0, 1);
    }

    public void HideObjWithFun(GameObject obj)
    {
        obj.popUp(obj.GetScale().x, 0, 1, gameObject, "GotoActivity");
    }

    void GotoActivity()
    {
        // The index is the stored Grade, defaulting to 2, and not activityCount, so every call
        // runs the same activity until Grade changes.
        activities[PlayerPrefs.GetInt("Grade", 2)].Invoke();
        activityCount += 1;
    }

    public void opendoor()
    {
        SettingsManager.Instance.PlayAtOnce(1);
        // Both doors fill from 1 to 0 over 1 s, and only the second tween calls LoadHome when it
        // ends.
        Doors[0].ValueUpdate(1, 0, 1, gameObject, "FillUpdate");
        Doors[1].ValueUpdate(1, 0, 1, gameObject, "FillUpdate1", "LoadHome");
    }

    void FillUpdate(float val)
    {
        Doors[0].FillValue(val);
    }

    void FillUpdate1(float val)
    {
        Doors[1].FillValue(val);
    }

    void LoadHome()
    {
        SettingsManager.Instance.StopSounds();
        // LoadScene stops the sounds again and plays the click sound before loading.
        LoadScene("HomeTitle");
    }

    public void LevelDone()
    {
    }

    public void LoadScene(string str)
    {
        SettingsManager.Instance.StopSounds();
        SettingsManager.Instance.BtnClickSnd();
        SceneManager.LoadScene(str);
    }

    public void CameraClick(GameObject obj)
    {
        SettingsManager.Instance.PlayAtOnce(0);
        LevelFinished1();
    }

    public void LevelFinished1()
    {
        if (winParticle != null)
        {
            winParticle.SetActive(true);
        }
        if (isFinalLevel == true)
        {
            // levelFin is updated for sceneId, then level is updated for sceneId + 1 unless this is
            // the last level. The defaults are "0000" and "1000".
            string st = PlayerPrefs.GetString("levelFin", "0000");
            st = CommonManager.UpdateLevels(st, sceneId);
            PlayerPrefs.SetString("levelFin", st);
            // The field itself is incremented and keeps its new value. With four-character
            // strings, sceneId 2 updates levelFin at index 2 and level at index 3. sceneId 3
            // updates levelFin at index 3 but leaves level unchanged, because 4 is not below its
            // length.
            sceneId += 1;
            string tempStr = PlayerPrefs.GetString("level", "1000");
            if (sceneId < tempStr.Length)
                tempStr = CommonManager.UpdateLevels(tempStr, sceneId);
            PlayerPrefs.SetString("level", tempStr);
        }
        nextBtn.SetActive(true);
        SettingsManager.Instance.LevelFinishSnd();
    }
    #endregion
}
