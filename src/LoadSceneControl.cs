/*
 * Switches scenes in three ways. GotoScene does a direct load after delayTime. The ad path stores
 * the target scene and loads it later through LoadSceneAfterAd. The third is a background async
 * load whose activation waits for two things: loading reaches 90 percent and a fixed delay has
 * passed. The flags manualLoad and SynLoad let whichever of those two events comes second allow
 * activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneControl : MonoBehaviour
{
    public AdPanelControl adPanelCtrl;
    public GameObject loadPanel;
    public float delayTime;
    private string toBeloadScene;
    private bool manualLoad;
    private bool SynLoad;
    private AsyncOperation aSynOptn;

    void Start()
    {
        if (loadPanel != null)
        {
        }
        HideLoadPanel();
    }
    void Update()
    {        
    }
    public void LoadScene(string str)
    {
        SettingsManager.Instance.StopSounds();
        SettingsManager.Instance.BtnClickSnd();
        // With an ad panel assigned, the scene name is stored and loaded only when
        // LoadSceneAfterAd is called; without one, the scene loads after delayTime.
        if (adPanelCtrl != null)
        {
            toBeloadScene=str;
            if(AdMobManager.Instance!=null)
            {
               AdMobManager.Instance.RemoveBannerAd();
            }
            CallIntilAd();
        }
        else
        {
            StartCoroutine(GotoScene(str));
        }
    }
    public void LoadSceneFromLoad(string str,float delay)
    {
         // The delay timer and the async load run side by side, and each one checks the flag the
         // other sets.
         Invoke("ManualLoadCompleted",delay);
        StartCoroutine(LoadGameSynMode(str));
    }
    void ManualLoadCompleted()
    {
        manualLoad=true;
        if(SynLoad)
        {
            aSynOptn.allowSceneActivation=true; 
        }
    }
    public void LoadSceneWithAds(string str)
    {
        gameObject.EnableDrag(false);
        SettingsManager.Instance.StopSounds();
        SettingsManager.Instance.BtnClickSnd();
        StartCoroutine(GotoSceneWithAds(str));
    }
    IEnumerator LoadGameSynMode(string str)
    {
      aSynOptn = SceneManager.LoadSceneAsync(str);
      aSynOptn.allowSceneActivation = false;
      while(!aSynOptn.isDone)
      {
          // While activation is held off, Unity's async progress stops at 0.9, so reaching it
          // marks the loading part as finished.
          if(aSynOptn.progress == 0.9f)
          {
              SynLoad=true;
              if(manualLoad)
              {
                aSynOptn.allowSceneActivation=true;
              }
          }
          yield return null;
      }
    }
    IEnumerator GotoScene(string str)
    {
        yield return new WaitForSeconds(delayTime);
        SceneManager.LoadScene(str);
    }
    IEnumerator GotoSceneWithAds(string str)
    {
        yield return new WaitForSeconds(delayTime);
        SceneManager.LoadScene(str);
        gameObject.setAlpha(1);
        gameObject.SetActive(false);
    }
    public void LoadSceneAfterAd()
    {
        SettingsManager.Instance.StopSounds();
        SettingsManager.Instance.BtnClickSnd();
        StartCoroutine(GotoScene(toBeloadScene));
    }
    void CallIntilAd()
    {
        ShowLoadPanel();
        if(AdMobManager.Instance!=null)
        {
           AdMobManager.Instance.ShowInterstitialAd();
        }
    }
    public void HideLoadPanel()
    {
        if (loadPanel != null)
        {
            loadPanel.SetActive(false);
        }
    }
    public void ShowLoadPanel()
    {
        if (loadPanel != null)
        {
            loadPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Swaps the load panel for the ad panel object.
    /// </summary>
    public void LoadSceneAfterAdMobAd()
    {
        HideLoadPanel();
        adPanelCtrl.gameObject.SetActive(true);
    }
    
}
