/*
 * Holds one game parsed from the ad XML; potImg is downloaded as an image URL and link is opened
 * with Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGameInfo
{
    public string name;
    public string potImg;
    public string landImg;
    public string link;
    public string isAdShow;

    public MoreGameInfo(string _name, string _potImg, string _landImg, string _link, string _isAdShow)
    {
        name = _name;
        potImg = _potImg;
        landImg = _landImg;
        link = _link;
        isAdShow = _isAdShow;
    }//constructor
}//class
