/*
 * Keeps one AdMob handler alive across scenes to show a banner or an interstitial before a scene
 * change. ShowInterstitialAd tries to show the interstitial at once and again after 0.1 s, and
 * schedules AdFailCheck at 5 s as a fallback. Once the ad is shown, the pending invokes are
 * cancelled. Closing the ad, or the fallback firing, calls loadCtrl.LoadSceneAfterAdMobAd.
 */
using UnityEngine;
using admob;
using UnityEngine.SceneManagement;

public class AdMobManager : MonoBehaviour
{

    public LoadSceneControl loadCtrl;
    public string bannerId;
    public string interstitialId;

    bool isAdShowed;
    int tryCount = 0, tryCount1 = 0;
    Admob ad;

    void Start()
    {

    }//start

    public static AdMobManager Instance
    {
        get;
        set;
    }

    void Awake()
    {
        print("From Awake ad");
        // A duplicate from a reloaded scene destroys its own GameObject and returns before
        // initAdmob, so onInterstitialEvent is subscribed only once.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        // Detached to the root because DontDestroyOnLoad applies only to root GameObjects.
        transform.parent = null;
        Instance = this;

        DontDestroyOnLoad(this.gameObject);
        initAdmob();
    }//Awake

    void initAdmob()
    {
        ad = Admob.Instance();
        ad.interstitialEventHandler += onInterstitialEvent;

        ad.initAdmob(bannerId, interstitialId);
        ad.setGender(AdmobGender.MALE);

        Debug.Log("admob inited -------------");
    }//initAdmob

    public void ShowBannerAd()
    {
       Admob.Instance().showBannerRelative(
         AdSize.SmartBanner, AdPosition.TOP_CENTER, 0, "defaultBanner");
    }//show BannerAd

    public void RemoveBannerAd()
    {
        Admob.Instance().removeBanner("defaultBanner");
    }//remove Banner Ad

    public void ShowInterstitialAd()
    {
        // Looked up on each call, since this object outlives scenes and an earlier scene's
        // LoadSceneControl may be gone.
        loadCtrl = FindObjectOfType<LoadSceneControl>();
        SettingsManager.Instance.BtnClickSnd();
        AdCall();
    }//show interstitial

    void AdCall()
    {
        CallIntilAd();
        Invoke("CallIntilAd", 0.1f);
        Invoke("AdFailCheck", 5);
    }//ad call

    void CallIntilAd()
    {
        ad.loadInterstitial();

        if (ad.isInterstitialReady())
        {
            // CancelInvoke with no argument stops both the 0.1 s retry and the 5 s AdFailCheck, so
            // the scene load then waits for onAdClosed.
            CancelInvoke();
            ad.showInterstitial();
        }
        else
        {
            ad.loadInterstitial();
        }
    }//Call Initial Ad

    void AdFailCheck()
    {
        loadCtrl.LoadSceneAfterAdMobAd();
    }//ad fail check

    void onInterstitialEvent(string eventName, string msg)
    {
        Debug.Log("handler onAdmobEvent---" + eventName + "   " + msg);
        // An ad that loads after the 5 s fallback has run is not shown.
        if (eventName == AdmobEvent.onAdLoaded && IsInvoking("AdFailCheck"))
        {
            isAdShowed = true;
            CancelInvoke();
            ad.showInterstitial();
        }
        else if (eventName == AdmobEvent.onAdClosed)
        {
            isAdShowed = false;
            loadCtrl.LoadSceneAfterAdMobAd();
        }
        else if (eventName == AdmobEvent.onAdOpened)
        {
        }
    }//on interstitial event

}//class
