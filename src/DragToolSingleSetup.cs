/*
 * Runs one drag-and-drop step. ShowTool sets isDragStart, and only then do BeginDrag, onDrag and
 * EndDrag respond. On release the step counts as placed when curHitObj lies within hitValue of
 * endObj. A hit toggles the listed objects, plays feedback and ends in DoInvoke raising
 * OnComplete; a miss restores the sprite and the position saved in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class DragToolSingleSetup : MonoBehaviour
{

	//control number
	public int soundIndex;
	public int dragId;


	//scenario config
	public float hitValue;
	public float startRotateZ;

	public bool defaultStart;
	public bool isFirstMove;
	public bool isLastMove;
	public bool isLastHide;
	public bool isDrop;


	//refresh objects
	public GameObject toolHit;
	public GameObject endObj;
	public GameObject animator;
	public GameObject myPopup;
	public GameObject startPos;
	public ParticleSystem rewP;


	//assisstance
	public GameObject arrow;
	public GameObject hand;
	public GameObject nextBtn;
	public GameObject moreBtn;
	public GameObject doneBtn;
	public GameObject hAd;
	public GameObject bg;


	//drag on top
	public Transform dragParent;
	public Sprite dragSpr;

	public GameObject[] hideObjs;
	public GameObject[] showObjs;

	public UnityEvent OnComplete;

	int childIndex;
	float dist;
	float startRotZ;
	bool isDragStart;
	Vector3 Pos;
	Sprite mySpr;
	Transform tempParent;
	GameObject curObj;
	GameObject curHitObj;



	/// <summary>
	/// Saves the world position and z rotation that a drag later restores; toolHit, when set, is
	/// measured against endObj in place of the whole object. With isFirstMove, StartTool is passed
	/// by name as the callback of the parent's entry movement instead of being called at once.
	/// </summary>
	void Start ()
	{
		curObj = this.gameObject;
		Pos = curObj.transform.position;
		if (toolHit != null) {
			curHitObj = toolHit;
		} else {
			curHitObj = curObj;
		}					
		startRotZ = curObj.transform.eulerAngles.z;
		curObj.EnableDrag (false);
		this.gameObject.EnableDrag (false);
		if (defaultStart) {
			if (isFirstMove) {
				this.gameObject.transform.parent.gameObject.moveFromEffect (startPos, iTween.EaseType.easeOutBack, 1f, this.gameObject, "StartTool");
			} else {
				StartTool ();
			}
		}					
	}

	void Update ()
	{

	}

	public void StartTool ()
	{
		// When a popup is assigned it is shown instead, and ShowTool must be reached by another
		// call before dragging responds.
		if (myPopup != null) {			
			myPopup.SetActive (true);
		} else {
			ShowTool ();
		}
	}

	public void ShowTool ()
	{
		this.gameObject.SetActive (true);
		if (defaultStart && !isFirstMove) {
			this.gameObject.popUp (0f, this.gameObject.GetScale ().x, 1f);
		}
		this.gameObject.VisibleObj (true);
		isDragStart = true;
		if (endObj != null && hand != null) {			
			hand.arrowhandAnim (this.gameObject, endObj, 1F);
		}
	}

	public void BeginDrag ()
	{
		if (isDragStart) {
			if (hand != null) {
				hand.HideHand ();
			}
			curObj.SetRotation (0f, 0f, startRotateZ);
			if (dragSpr != null) {				
				mySpr = curObj.GetSprite ();
				curObj.SetSprite (dragSpr, 100f, true);
			}
			if (animator != null) {
				animator.EnableAnimation (true);
			}
			if (dragParent != null) {				
				// Parent and sibling index are saved so EndDrag can return the object to the same
				// hierarchy slot after it is drawn under dragParent.
				childIndex = curObj.transform.GetSiblingIndex ();					
				tempParent = curObj.transform.parent;	
				curObj.transform.SetParent (dragParent);					
			}
		}
	}

	public void onDrag ()
	{
		if (isDragStart) {
			curObj.getMousePosition ();
		}
	}

	public void EndDrag ()
	{			
		if (isDragStart) {
			if (dragParent != null) {							
				curObj.transform.SetParent (tempParent);
				curObj.transform.SetSiblingIndex (childIndex);
			}								
			// endObj is read here without a null check, so it must be assigned. Example: with
			// hitValue 1.5, a distance of 0.8 completes the step, while 2.0 sends the object back
			// to Pos.
			dist = ExtensionMethods.getDistance (curHitObj, endObj);
			if (dist < hitValue) {
				curObj.VisibleObj (false);					
				endObj.SetActive (true);			
				if (hideObjs.Length > 0) {
					hideObjs.Active (false);
				}
				if (showObjs.Length > 0) {
					showObjs.Active (true);
				}
				CommonStep ();
				// isDrop plays only a drop sound; otherwise the reveal sound plays and rewP, if
				// set, bursts at endObj.
				if (isDrop) {
					SettingsManager.Instance.DropSnd ();
				} else {
					PlayReveal (endObj);
				}
			} else {
				if (dragSpr != null) {
					curObj.SetSprite (mySpr, 100f, true);
				}
				curObj.transform.position = Pos;
			}				
			if (animator != null)
				animator.EnableAnimation (false);			
			// Runs on both hit and miss, undoing the startRotateZ tilt from BeginDrag.
			curObj.SetRotation (0f, 0f, startRotZ);					
		}
	}

	void PlayReveal (GameObject obj)
	{
		SettingsManager.Instance.RevealSnd ();
		if (rewP != null) {
			rewP.gameObject.SetPosition (obj);
			rewP.Play ();
		}
	}

	void CommonStep ()
	{
		SettingsManager.Instance.DropSnd ();
		curObj.EnableDrag (false);
		this.gameObject.EnableDrag (false);
		// On the last move the parent heads to startPos with DoInvoke named as its callback;
		// otherwise the tool is deactivated and DoInvoke runs at once.
		if (isLastMove) {
			this.gameObject.transform.parent.gameObject.moveToEffect (this.gameObject.transform.parent.gameObject, startPos, iTween.EaseType.easeInBack, 1f, this.gameObject, "DoInvoke");
		} else {
			this.gameObject.SetActive (false);
			DoInvoke ();					
		}
	}

	void DoInvoke ()
	{			
		OnComplete.Invoke ();
		if (isLastHide) {
			curObj.SetActive (false);
		}
	}

	void setSounds ()
	{
		SettingsManager.Instance.PlayAtOnce (soundIndex);
	}

	/// <summary>
	/// nextBtn and moreBtn must be assigned; hAd is optional.
	/// </summary>
	public void LevelFinished1 ()
	{			
		nextBtn.SetActive (true);
		SettingsManager.Instance.LevelFinishSnd ();
		if (hAd != null) {
			hAd.SetActive (true);
		}
		moreBtn.SetActive (true);	
	}

}
