using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Downloads the more-games list (//data/game with name, img, link) and hands each game's image to
/// moreGameCtrl, in the small slot and, where there is one, the big slot.
/// </summary>
public class XMLLoader : MonoBehaviour
{
    public MoreGameControl moreGameCtrl;
    private string urlXML;
    public List<MoreGameInfo1> moreGames1 = new List<MoreGameInfo1>();

    void Start()
    {
        urlXML = "http://cdn.gamesite.example/moreGames.xml";
        StartCoroutine(DownloadAndSaveXML());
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
            var xmlDoc = new XmlDocument();
            // With no resolver, DTDs and external entities named in the downloaded text are not
            // fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(new StringReader(www.text));

            foreach (XmlNode game in xmlDoc.SelectNodes("//data/game"))
            {
                // A game lacking a name, img or link element throws here, which ends the coroutine
                // before any image is requested.
                moreGames1.Add(new MoreGameInfo1(game["name"].InnerXml, game["img"].InnerXml, game["link"].InnerXml));
            }//Nodes

            for (int i = 0; i < moreGames1.Count; i++)
            {
                // Images may arrive in any order; the index passed along keeps each sprite in its
                // game's slot.
                StartCoroutine(GetGameSpr(i, moreGames1[i].img));
            }
        }//else
    }//Load and Save XML

    IEnumerator GetGameSpr(int id, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("Error");
        }//if
        else
        {
            Texture2D tex = www.texture;
            Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            moreGameCtrl.LoadSmallSpr(id, spr);
            // Only the first bigImgs.Length games also fill a big slot.
            if (id < moreGameCtrl.bigImgs.Length)
            {
                moreGameCtrl.LoadBigSpr(id, spr);
            }
        }
    }//get game spr
}//class
