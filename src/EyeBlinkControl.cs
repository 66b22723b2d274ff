/*
 * Animates a blinking eye from one of five three-frame sprite sets, drawing through an Image, a
 * SpriteRenderer, or both on the same object. Start picks the set, position and body sprite by id
 * (taken from the saved "Grade" when isEyeChange is set) and hides the renderers. With
 * isScriptControl set, OnEnable starts a loop: StartEyeBlink waits 2 to 3 seconds, EyeCloseAnim
 * shows frames 0, 1 and 2, and EyeOpenAnim shows 1 and 0, hides the eye and schedules the next
 * blink. CloseEye stops the loop on frame 2, and OpenEye resumes it through the opening frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EyeBlinkControl : MonoBehaviour {
    
    public GameObject body;

    /// <summary>
    /// One marker per id; SetPosition copies both position and scale from myPos[id].
    /// </summary>
    public GameObject[] myPos;
    public int myId;

    public bool isScriptControl;

    public bool isEyeChange;
    public bool isBodyChange;
    public bool isEyeClose;

    public Sprite[] sprs0;
    public Sprite[] sprs1;
    public Sprite[] sprs2;
    public Sprite[] sprs3;
    public Sprite[] sprs4;
    public Sprite[] bodySprs;

    Image myImg;
    SpriteRenderer mySpr;
    Sprite[] curSprs;

    void Start()
    {
        myImg = GetComponent<Image>();
        mySpr = GetComponent<SpriteRenderer>();

        if (isEyeChange)
		 	myId = PlayerPrefs.GetInt("Grade" , 0);
		InitEyeSetup(myId);

		if (myImg != null)
			myImg.enabled = false;

		if (mySpr != null)
			mySpr.enabled = false;
	}
    
    public void InitEyeSetup(int Id) {

        SetSprite(Id);
        SetPosition(Id);
    
        if (isBodyChange)
        SetBodySprite(Id);
    }

    public void SetBodySprite(int n) {
        if (bodySprs.Length > 0)
            body.SetSprite(bodySprs[n]);
    }

    /// <summary>
    /// Ids outside 0 to 4 leave curSprs on its previous set. Each set needs at least three sprites,
    /// because the animations read indices 0 to 2.
    /// </summary>
    public void SetSprite(int n) {

        myId = n;

        if (myId == 0)
        {
            curSprs = sprs0;
        }
        else if (myId == 1)
        {
            curSprs = sprs1;
        }
        else if (myId == 2)
        {
            curSprs = sprs2;
        }
        else if (myId == 3)
        {
            curSprs = sprs3;
        }
        else if (myId == 4)
        {
            curSprs = sprs4;
        }
    }

    public void SetPosition(int n) {

        if (myPos.Length > 0)
        {
            myId = n;
            gameObject.SetPosition(myPos[myId]);
            gameObject.SetScale(myPos[myId]);
        }
    }

    /// <summary>
    /// StopAllCoroutines ends any running blink, so frame 2 stays on screen until OpenEye is
    /// called.
    /// </summary>
    public void CloseEye()
    {
        StopAllCoroutines();

        if (myImg != null)
        {
			myImg.enabled = true;
			myImg.gameObject.SetSprite(curSprs[2]);            
        }

        if (mySpr != null) {
            mySpr.enabled = true;
            mySpr.sprite = curSprs[2];             
        }           

        isEyeClose = true;
    }

    public void OpenEye() {

        isEyeClose = false;

        StartCoroutine(EyeOpenAnim());
    }

    IEnumerator StartEyeBlink(float delay)
    {
        yield return new WaitForSeconds(delay);
        StartCoroutine(EyeCloseAnim());
    }

    /// <summary>
    /// One full blink takes 0.1 + 0.1 + 0.2 seconds to close and 0.1 + 0.05 seconds to reopen, 0.55
    /// seconds in all.
    /// </summary>
    IEnumerator EyeCloseAnim()
    {
        if (myImg != null)
		{
			myImg.enabled = true;
			myImg.gameObject.SetSprite(curSprs[0]);
        }

        if (mySpr != null)
        {
            mySpr.enabled = true;
            mySpr.sprite = curSprs[0];

        }
        yield return new WaitForSeconds(0.1f);

        if (myImg != null)
            myImg.gameObject.SetSprite(curSprs[1]);

        if (mySpr != null)
            mySpr.sprite = curSprs[1];

        yield return new WaitForSeconds(0.1f);

        if (myImg != null)
            myImg.gameObject.SetSprite(curSprs[2]);

        if (mySpr != null)
            mySpr.sprite = curSprs[2];

        yield return new WaitForSeconds(0.2f);
        StartCoroutine(EyeOpenAnim());
    }

    IEnumerator EyeOpenAnim()
    {
        if (myImg != null)
        {
            myImg.enabled = true;
            myImg.gameObject.SetSprite(curSprs[1]);
        }
        if (mySpr != null)
        {
            mySpr.sprite = curSprs[1];
        }
        yield return new WaitForSeconds(0.1f);

        if (myImg != null)        
            myImg.gameObject.SetSprite(curSprs[0]);

        if (mySpr != null)
            mySpr.sprite = curSprs[0];

        yield return new WaitForSeconds(0.05f);

        if (myImg != null)
            myImg.enabled = false;

        if (mySpr != null)
            mySpr.enabled = false;

        StartCoroutine(StartEyeBlink(Random.Range(2f, 3f)));
    }

    void OnEnable()
    {
        if (isScriptControl)
        {
            // Stopping first means that re-enabling the object never leaves two blink loops
            // running at once.
            StopAllCoroutines();
            StartCoroutine(StartEyeBlink(Random.Range(2f, 3f)));
        }
    }

    void OnDisable()
    {
        if (isScriptControl)
        {
            // Both renderers are hidden so the eye does not reappear half-closed when the object
            // is enabled again.
            if (myImg != null)
                myImg.enabled = false;

            if (mySpr != null)
                mySpr.enabled = false;
            StopAllCoroutines();
        }
    }
}
