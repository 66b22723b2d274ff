using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class AdsXMLLoader : MonoBehaviour
{
    public AdPanelControl adPanelCtrl;
    private string urlXML, urlXML1;
    public List<MoreGameInfo> moreGames = new List<MoreGameInfo>();

    // Use this for initialization
    void Start()
    {
        urlXML = "http://cdn.gamesite.example/mobileGameAd.xml";
        StartCoroutine(DownloadAndSaveXML());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator DownloadAndSaveXML()
    {
        WWW www = new WWW(urlXML);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("Error");
        }//if
        else
        {
            if (www.isDone)
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(new StringReader(www.text));

                var fileNames = "//data" + "/" + "game";
                var list = xmlDoc.SelectNodes(fileNames);
                foreach (XmlNode xx in list)
                {
                    var t1 = xx.FirstChild;
                    var t2 = t1.NextSibling;
                    var t3 = t2.NextSibling;
                    var t4 = t3.NextSibling;
                    var t5 = t4.NextSibling;

                    MoreGameInfo moreGamesUI = new MoreGameInfo(t1.InnerXml, t2.InnerXml, t3.InnerXml, t4.InnerXml, t5.InnerXml);
                    moreGames.Add(moreGamesUI);
                }//Nodes

                StartCoroutine(GetGameSpr(moreGames[0].potImg));
            }//if is done
        }//else
    }//Load and Save XML

    IEnumerator GetGameSpr(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("Error");
        }//if
        else
        {
            if (www.isDone)
            {
                Sprite spr = null;
                //get texture (each read of www.texture makes a new one)
                Texture2D tex = www.texture;
                spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                adPanelCtrl.LoadGameSpr(spr);
            }//if is done
        }
    }//get game spr
}//class
