/*
 * Plays a looping mouth animation on a UI Image. SetSprite picks one of five sprite sets by index,
 * and a coroutine cycles through frames 0, 1, 2, 1 and 0 of that set, then restarts itself.
 * StartAnim and StopAnimation act only when isScriptControl is set. Start runs InitLipSetup, which
 * fills curSprs before any frame is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LipControl : MonoBehaviour
{
    public bool isScriptControl;
    public int myId;
    public Sprite[] sprs0,sprs1,sprs2,sprs3,sprs4;
    public GameObject[] myPos;

    Sprite[] curSprs;
    Image myImg;

    void Start()
    {
        myImg = GetComponent<Image>();
        InitLipSetup();
        print("LipStart");
    }
    public void InitLipSetup()
    {
        SetSprite(0);
        SetPosition(0);
    }
    public void SetSprite(int n)
    {
        myId=n;
        // An index outside 0 to 4 leaves curSprs unchanged, while myId still takes the new value.
        if(myId == 0)
        {
            curSprs = sprs0;
        }
        else if(myId == 1)
        {
            curSprs = sprs1;
        }
        else if(myId == 2)
        {
            curSprs = sprs2;
        }
        else if(myId == 3)
        {
            curSprs = sprs3;
        }
        else if(myId == 4)
        {
            curSprs = sprs4;
        }
    }
    public void SetPosition(int n)
    {
       if(myPos.Length>0)
       {
           // This overwrites the same myId that SetSprite sets, so the last of the two calls
           // decides its value.
           myId=n;
           gameObject.SetPosition(myPos[myId]);
           gameObject.SetScale(myPos[myId]);
       }
    }
    /// <summary>
    /// One pass holds the frames for 0.1, 0.1, 0.2, 0.1 and 0.05 seconds, 0.55 seconds in all, and
    /// curSprs needs at least three sprites.
    /// </summary>
    IEnumerator StartLipAnim(float delay)
    {
        yield return new WaitForSeconds(0);
        myImg.enabled = true;
        myImg.gameObject.SetSprite(curSprs[0],100);
        yield return new WaitForSeconds(0.1f);
        myImg.gameObject.SetSprite(curSprs[1],100);
        yield return new WaitForSeconds(0.1f);
        myImg.gameObject.SetSprite(curSprs[2],100);
        yield return new WaitForSeconds(0.2f);
        myImg.gameObject.SetSprite(curSprs[1],100);
        yield return new WaitForSeconds(0.1f);
        myImg.gameObject.SetSprite(curSprs[0],100);
        yield return new WaitForSeconds(0.05f);
        // Starting a fresh coroutine keeps the loop going until StopAllCoroutines ends it.
        StartCoroutine(StartLipAnim(0));
    }
    public void StartAnim()
    {
        if(isScriptControl)
        {
            // Stopping first keeps a repeated call from running two loops at once.
            StopAllCoroutines();
            StartCoroutine(StartLipAnim(0));
        }
    }
    public void StopAnimation()
    {
        if(isScriptControl)
        {
            // Returns to frame 0 before the loop is cancelled.
            myImg.gameObject.SetSprite(curSprs[0],100);
            StopAllCoroutines();
        }
    }
}
