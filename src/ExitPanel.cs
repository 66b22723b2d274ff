using UnityEngine;

/// <summary>
/// The exit panel. PanelHandler finds it with FindObjectOfType, so it sits on an active object and
/// brings its panel in with PanelIn.
/// </summary>
public class ExitPanel : MonoBehaviour
{
    public GameObject panel;

    public void PanelIn()
    {
        SettingsManager.Instance.BtnClickSnd();
        panel.popUp(0, 1, 0.4f);
    }
}//class
