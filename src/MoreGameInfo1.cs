/*
 * Plain holder for a game's name, image and link strings, set once in the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGameInfo1 {
    public string name;
    public string img;
    public string link;

    public MoreGameInfo1(string _name, string _img, string _link)
    {
        name = _name;
        img = _img;
        link = _link;
    }//constructor
}//class
