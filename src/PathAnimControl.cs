/*
 * Moves the object along the poses waypoints at animSpeed and hides each waypoint marker in turn.
 * The hides run on a timer spread evenly over the tween's duration, and a line can be filled over
 * the same time. When the path ends, DoInvoke stops everything, resets the counter so
 * StartAnimation can run again, fires Oncomplete and deactivates the object.
 */
using UnityEngine;
using UnityEngine.Events;

public class PathAnimControl : MonoBehaviour
{
    public bool isDefaultStart;
    public bool isScissor;
    public bool isShoemake;
    public bool isShoeCut;
    public int soundId;
    public float animSpeed;
    public float lineStartFill, lineEndFill;
    public GameObject line;
    public Transform[] poses;
    public UnityEvent Oncomplete;

    #region Private Varaibles
    float timeTravel;
    int pathCount = 0;
    #endregion

    #region Unity Functions

    // Use this for initialization
    void Start()
    {
        if (isDefaultStart == true)
        {
            StartAnimation();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion
    #region General Functions
    public void StartAnimation()
    {
        print("StartAnim");
        gameObject.SetActive(true);
        // iTween calls OnAnim on every update and DoInvoke at the end, finding both by name on
        // this object.
        iTween.MoveTo(gameObject, iTween.Hash("path", poses, "speed", animSpeed, "easetype", iTween.EaseType.linear, "onUpdate", "OnAnim", "onComplete", "DoInvoke", "onCompleteTarget", gameObject));
       
        // The duration is read 0.1 s later from the iTween component that MoveTo adds, so the
        // markers begin hiding 0.1 s after the move starts.
        Invoke("GetTime", 0.1f);
    }

    void AddPathPoint()
    {
        print("Path Count " + pathCount);
       
        SettingsManager.Instance.PlayParticleSnd(soundId);
        poses[pathCount].gameObject.SetActive(false);
        pathCount += 1;
        if (pathCount < poses.Length)
        {
            Invoke("AddPathPoint", timeTravel);
        }
    }

    void GetTime()
    {
        // For example, a 3 s path with 6 poses hides one marker every 0.5 s.
        timeTravel = (gameObject.GetComponent<iTween>().time / poses.Length);
        if (line != null)
        {
            line.SetActive(true);
            line.FillValue(0);
            line.ValueUpdate(lineStartFill, lineEndFill, gameObject.GetComponent<iTween>().time, gameObject, "FillUpdate");
        }
        Invoke("AddPathPoint", timeTravel);
    }

    void FillUpdate(float val)
    {
        line.FillValue(val);
    }

    void OnAnim()
    {
        if(isScissor == true)
        {
            // The rotation is taken from the marker at pathCount, which is the next marker not yet
            // hidden.
            gameObject.SetRotation(poses[pathCount].gameObject);
        }
    }

    void DoInvoke()
    {
        iTween.Stop(gameObject);
        SettingsManager.Instance.StopSounds();
        // This cancels every pending Invoke on this component, including the AddPathPoint chain.
        CancelInvoke();
        // The timer's last hide falls after the path ends, so markers still shown are hidden here.
        for (; pathCount < poses.Length; pathCount++) poses[pathCount].gameObject.SetActive(false);
        pathCount = 0;

        if (line != null)
        {
            // The line always ends full at 1, whatever lineEndFill is.
            line.FillValue(1);
        }
        Oncomplete.Invoke();
        gameObject.SetActive(false);
    }
    #endregion
}
