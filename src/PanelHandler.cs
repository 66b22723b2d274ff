/*
 * Shows and hides UI panels and objects with iTween, either spinning and scaling them in from zero
 * over 0.4 s or sliding them along one axis. The string entry points map a name to one of three
 * panel fields and forward it to the GameObject overloads. A hide starts only when no iTween is
 * running on the target, and a completion callback on this handler, HideMe or HideMeMove, then
 * deactivates it. ShowObj and ShowPanel call DoNextStep when their scale-in ends.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelHandler : MonoBehaviour
{
    public GameObject privacyPanel;
    public GameObject moregamePanel;
    public GameObject bigAdPanel;

    public ExitPanel exitPanelCtrl;
    public UnityEvent[] nextSteps;

    int count;
    Vector3 startPos;

    GameObject panelChild;

    #region Unity Functions
    // Use this for initialization
    void Start()
    {
        // The lookup runs after a 0.05 s delay, so until then exitPanelCtrl keeps its Inspector
        // value; FindObjectOfType returns null when no active ExitPanel exists.
        Invoke("AssignExitPanelCtrl", 0.05f);
    }
    #endregion

    void AssignExitPanelCtrl()
    {
        exitPanelCtrl = FindObjectOfType<ExitPanel>();
    }

    #region UI Functions

    public void ShowExitPanel()
    {
        exitPanelCtrl.PanelIn();
    }

    public void ShowPanel(string panel)
    {
        // Only this string overload removes the banner; calls made straight to the GameObject
        // overload leave it in place.
        if (AdMobManager.Instance != null)
        {
            AdMobManager.Instance.RemoveBannerAd();
        }
        ShowPanel(ChoosePanel(panel));
    }

    public void HidePanel(string panel)
    {
        HidePanel(ChoosePanel(panel));
    }

    GameObject ChoosePanel(string panel)
    {
        // The match is case-sensitive, and any other name returns null.
        GameObject temp = null;

        if (panel == "Privacy")
        {
            temp = privacyPanel;
        }
        else if (panel == "Moregame")
        {
            temp = moregamePanel;
        }
        else if (panel == "BigAd")
        {
            temp = bigAdPanel;
        }

        return temp;
    }

    #endregion

    #region General Functions
    public void ShowObj(GameObject obj)
    {
        // An object that is already active is left untouched, so repeated calls do not restart its
        // animation.
        if (obj.activeSelf == false)
        {
            obj.SetActive(true);
            obj.transform.localScale = Vector3.zero;
            obj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            iTween.RotateTo(obj, iTween.Hash("z", 0, "easeType", iTween.EaseType.linear, "time", 0.4f));
            iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one, "easeType", iTween.EaseType.linear, "time", 0.4f, "oncomplete", "DoNextStep", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// count is never changed in this class, so the entry at index 0 runs after every scale-in; an
    /// empty array skips the call.
    /// </summary>
    void DoNextStep()
    {
        if (nextSteps.Length > 0)
        {
            nextSteps[count].Invoke();
        }
    }

    public void ShowObj(GameObject obj, string axis, iTween.EaseType easeType, float moveAmount, float time)
    {
        if (obj.activeSelf == false)
        {
            obj.SetActive(true);
           
            // MoveFrom treats moveAmount as the starting value for the given axis key and moves
            // the object from there to its current position.
            iTween.MoveFrom(obj, iTween.Hash(axis, moveAmount, "easeType", easeType, "time", time));
        }
    }

    public void HideObj(GameObject obj)
    {
        // The call is skipped while any tween is still running on obj, so a hide cannot overlap a
        // show or another hide.
        if ((iTween.Count(obj) == 0))
        {
            obj.transform.localScale = Vector3.one;
            obj.transform.rotation = Quaternion.Euler(Vector3.zero);
            iTween.RotateTo(obj, iTween.Hash("z", 180, "easeType", iTween.EaseType.linear, "time", 0.4f));
            // obj is passed on to HideMe, which deactivates it once the shrink ends.
            iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.zero, "easeType", iTween.EaseType.linear, "time", 0.4f, "oncomplete", "HideMe", "oncompletetarget", gameObject, "oncompleteparams", obj));
        }
    }

    public void HideObj(GameObject obj, string axis, iTween.EaseType easeType, float moveAmount, float time)
    {
        if ((iTween.Count(obj) == 0))
        {
            // SetPosition records the position when the move starts, and HideMeMove puts it back
            // before deactivating, so a later ShowObj move begins from the original place.
            // startPos is a single shared field, so it holds the position of whichever hide
            // started most recently.
            iTween.MoveTo(obj, iTween.Hash(axis, moveAmount, "easeType", easeType, "time", time, "onstart", "SetPosition", "onstarttarget", gameObject, "onstartparams", obj, "oncomplete", "HideMeMove", "oncompletetarget", gameObject, "oncompleteparams", obj));
        }
    }

    public void ShowPanel(GameObject panel)
    {
        if (panel.activeSelf == false)
        {
            SettingsManager.Instance.BtnClickSnd();
            panel.SetActive(true);
            // Only the first child is animated, so the panel needs at least one child; panelChild
            // is overwritten on every show and every hide.
            panelChild = panel.transform.GetChild(0).gameObject;
            panelChild.transform.localScale = Vector3.zero;
            panelChild.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            iTween.RotateTo(panelChild, iTween.Hash("z", 0, "easeType", iTween.EaseType.linear, "time", 0.4f));
            iTween.ScaleTo(panelChild, iTween.Hash("scale", Vector3.one, "easeType", iTween.EaseType.linear, "time", 0.4f, "oncomplete", "DoNextStep", "oncompletetarget", gameObject));
            panel.FadeTo(0, 1, 0.4f);
        }
    }
    void SetPosition(GameObject obj)
    {
        startPos = obj.transform.position;
    }

    void HideMe(GameObject obj)
    {
        obj.SetActive(false);
    }

    void HideMeMove(GameObject obj)
    {
        obj.transform.position = startPos;
        obj.SetActive(false);
    }

    public void HidePanel(GameObject panel)
    {
        // The click sound plays even when the hide is then skipped because a tween is still
        // running.
        SettingsManager.Instance.BtnClickSnd();
        panelChild = panel.transform.GetChild(0).gameObject;
        if ((iTween.Count(panelChild) == 0))
        {
            panelChild.transform.localScale = Vector3.one;
            panelChild.transform.rotation = Quaternion.Euler(Vector3.zero);
            iTween.RotateTo(panelChild, iTween.Hash("z", 180, "easeType", iTween.EaseType.linear, "time", 0.4f));
            // HideMe receives the panel rather than the child, so the whole panel is deactivated;
            // the child is left at scale zero, and ShowPanel resets it on the next show.
            iTween.ScaleTo(panelChild, iTween.Hash("scale", Vector3.zero, "easeType", iTween.EaseType.linear, "time", 0.4f, "oncomplete", "HideMe", "oncompletetarget", gameObject, "oncompleteparams", panel));
            panel.FadeTo(1, 0, 0.4f);
        }
    }
    #endregion
}
