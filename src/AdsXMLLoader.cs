/*
 * Fetches a game list as XML at Start and turns each data/game element into a MoreGameInfo in
 * moreGames. It then downloads the first entry's potImg image and passes it as a centre-pivot
 * sprite to AdPanelControl.LoadGameSpr. If either download fails, it only logs "Error" and stops
 * the chain, so the panel is left as it was.
 */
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
                // With no resolver, DTDs or external entities referenced by the downloaded text
                // are not fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(new StringReader(www.text));

                foreach (XmlNode game in xmlDoc.SelectNodes("//data/game"))
                {
                    // Fields are read by position, not by element name. The children must come in
                    // the order name, potImg, landImg, link, isAdShow, and a game with fewer than
                    // five children makes one of these NextSibling values null.
                    var nameNode = game.FirstChild;
                    var potImgNode = nameNode.NextSibling;
                    var landImgNode = potImgNode.NextSibling;
                    var linkNode = landImgNode.NextSibling;
                    var isAdShowNode = linkNode.NextSibling;

                    MoreGameInfo moreGamesUI = new MoreGameInfo(nameNode.InnerXml, potImgNode.InnerXml, landImgNode.InnerXml, linkNode.InnerXml, isAdShowNode.InnerXml);
                    moreGames.Add(moreGamesUI);
                }//Nodes

                // Only moreGames[0] gets an image; an empty list makes this index throw.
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
                //get texture (each read of www.texture makes a new one)
                Texture2D tex = www.texture;
                // The rect covers the whole texture, so the sprite uses the image at its full
                // size.
                Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                adPanelCtrl.LoadGameSpr(spr);
            }//if is done
        }
    }//get game spr
}//class
