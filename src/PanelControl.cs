/*
 * Maps a panel name to one of three fields and passes it to the GameObject overload of
 * PanelHandler.ShowPanel. Because the string overload is bypassed, its banner removal does not
 * happen.
 */
using UnityEngine;

public class PanelControl : MonoBehaviour
{
    public PanelHandler panelHndlr;

    public GameObject privacyPanel;
    public GameObject moregamePanel;
    public GameObject bigAdPanel;

    // Use this for initialization
    void Start()
    {

    }

    #region UI Functions

    public void ShowPanel(string panel)
    {
        panelHndlr.ShowPanel(ChoosePanel(panel));
    }

    GameObject ChoosePanel(string panel)
    {
        GameObject temp = null;

        // The match is case-sensitive, and any unknown name gives null.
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

}
