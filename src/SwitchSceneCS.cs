/*
 * Reloads the active scene by name, or loads a named scene 0.3 s after the click sound via Invoke,
 * keeping the target in levelName until then.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchSceneCS : MonoBehaviour
{
    string levelName;
    private SettingsManager settingMngr;

    // Use this for initialization
    void Start ()
    {
        // Needs a SettingsManager on this same GameObject; without one, both loaders throw on the
        // sound call.
        settingMngr = GetComponent<SettingsManager>();
	}//start
	
	public void LoadCurrentScene()
    {
        settingMngr.BtnClickSnd();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }//Load level

    void LoadLevel(string str)
    {
        settingMngr.BtnClickSnd();
        levelName = str;
        Invoke("LoadScene", 0.3f);
    }//load level

    void LoadScene()
    {
        SceneManager.LoadScene(levelName);
    }//loadscene
}//class
