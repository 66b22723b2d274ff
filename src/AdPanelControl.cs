using UnityEngine;
using UnityEngine.UI;

public class AdPanelControl : MonoBehaviour {

    public AdsXMLLoader adXmlLdr;
    public LoadSceneControl loadCtrl;
    public GameObject loadBG;
    public GameObject loadTxt;
    public GameObject adBG;
    public Image gameImg;

    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowAdGame()
    {
        // Always opens the first game; throws if the XML list is still empty.
        Application.OpenURL(adXmlLdr.moreGames[0].link);
    }

    /// <summary>
    /// Called by AdsXMLLoader once the image arrives; hides the loading view and shows the ad
    /// panel.
    /// </summary>
    public void LoadGameSpr(Sprite spr)
    {
        gameImg.sprite = spr;
        ShowAdBG();
    }//load Game spr

    void ShowAdBG()
    {
        loadBG.SetActive(false);
        loadTxt.SetActive(false);
        adBG.SetActive(true);
    }//show ad bg

    public void CloseAndLoadScene()
    {
        loadCtrl.LoadSceneAfterAd();
    }
}
