/*
 * Runs a drag-and-drop dress-up level: a second panel of part buttons opens a third panel listing
 * prop buttons for the chosen part, and dropping a prop near the matching model part applies its
 * sprite or colour. On non-dummy levels Start collects the prop slots and reward covers in
 * LevelInitiate, which ShowPanel3Props and the drag handlers then rely on. curPartID, set when a
 * part opens, decides which model part, prop range and gap every later drop, fill and dummy
 * callback uses. Locked reward props stay covered and undraggable until RewardUnlock stores them
 * in PlayerPrefs. Applied parts are tallied in isPartsCompleted, the done button appears when all
 * are set, and LevelFinished closes the panels and fires OnComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DressupManagerWOVideoAd : MonoBehaviour {

	/// <summary>
	/// When true, Start skips all panel setup and only restores saved sprites if isSpriteGetMode is
	/// set.
	/// </summary>
	public bool isDummyLevel;

	public GameObject nextBtn, doneBtn, winParticle;

	public GameObject model, panel2, panel2S, panel3, panel3S;

	public GameObject p2BtnUp, p2BtnDown, p3BtnUp, p3BtnUpS, p3BtnDown, p3BtnDownS;

	public GameObject panel2G1, panel2G2;

	public GameObject Panel3PropsParent, extra;

	public GameObject rewardBtnsParent;

	public RectTransform panel2Content, panel3Content;

	/// <summary>
	/// Props per part in panel3PropsSpr when not scrolling; part p's props start at id p *
	/// panel3PropsCount, so with 8, part 2 starts at 16.
	/// </summary>
	public int panel3PropsCount;
	/// <summary>
	/// Part that receives created copies in runtime-create mode, and the drop target of the
	/// duplicate-object drag.
	/// </summary>
	public int runtimeObjPartId;

	public int eyeChangPartId;

	/// <summary>
	/// Largest 2D distance between a dropped prop and the open model part that still counts as a
	/// hit.
	/// </summary>
	public float hitValue;

	public float runObjHitVal;

	public string levelMode;

	public bool isRewardAvailable, isRewardTestMode;

	public bool isScrollAvailable, defaultStart, isSpriteSetMode, isSpriteGetMode;

	public bool isPartsHideMode, AutoButtonPosition, isLastHide, isRuntimeObjCreateMode;

	public bool isEyeClrChangeMode, isruntimePropSprChangeMode, isAdditionlDressup;

	public bool isNeededToReception;

	/// <summary>
	/// Only x and y are used; Start overwrites them on non-dummy levels, so inspector values for
	/// them have no effect there.
	/// </summary>
	public Rect rewardBtnOffset;

	public ParticleSystem rewardParticle;

	public GameObject[] modelParts, modelPartsDummy, extras, extraDummyies;

	/// <summary>
	/// Per part, a string of single digits, each the prop count of one page in non-scroll mode;
	/// "44" means two pages of four.
	/// </summary>
	public string[] p3Groups;

	public float[] propsGaps;

	/// <summary>
	/// Prop ids that start locked; the index j of an id also names its PlayerPrefs key, levelMode +
	/// j.
	/// </summary>
	public int[] rewardIds, nonDragableIds;

	public int[] IndividualPropSize;

	public int[] dressPartIds;

	public int[] colorPartIds;

	/// <summary>
	/// Both are indexed by prop id; panel3PropsSpr gives the button image, and its null entries are
	/// filled from modelPropsSpr in LevelInitiate.
	/// </summary>
	public Sprite[] modelPropsSpr, panel3PropsSpr;

	public Color[] modelPropsClrs, eyeClrs;

	public UnityEvent OnComplete;

	/// <summary>
	/// One event per part, invoked when that part opens; if any are set, every part id needs an
	/// entry.
	/// </summary>
	public UnityEvent[] bgMove;

	/// <summary>
	/// curP3GID is the current page of the open part, curPartID the open part, curItemCount the
	/// number of prop slots filled for that page.
	/// </summary>
	int Grade, noOfPartCompleted, P3PropsCount, p3ContentPropsCount, curP3GID, curPartID, curItemCount, rewardBtnCount, charId, tempIndx,groupColorIndex;

	Vector3 startPos;

	bool isVideoAdAvailable, scrollable;

	GameObject curObj, curRewardBtn;

	/// <summary>
	/// Parallel to rewardIds: 1 means unlocked, 0 still locked.
	/// </summary>
	int[] rewardChecks;

	GameObject[] rewardBtns;

	bool[] isPartsCompleted;

	Image[] panel3PropsImg;

	ObjManager objMngr, curObjMngr;

	static DressupManagerWOVideoAd Instance;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		// A saved GAME_UNLOCK of 1 turns rewards off before RewardSetup, so no prop is covered.
		if (PlayerPrefs.GetInt ("GAME_UNLOCK", 0) == 1) {
			isRewardAvailable = false;
		}

		if (!isDummyLevel) {
			rewardBtnOffset.x = 0.600f;
			rewardBtnOffset.y = -0.400f;

			isPartsCompleted = new bool[modelParts.Length];

			// Child counts are read first because LevelInitiate sizes the prop slot arrays from
			// them.
			P3PropsCount = Panel3PropsParent.transform.childCount;

			p3ContentPropsCount = panel3Content.transform.childCount;

			// All panels start hidden; StartDressup, here or from outside, opens panel 2.
			panel2.SetActive (false);
			panel2S.SetActive (false);
			panel3.SetActive (false);
			panel3S.SetActive (false);

			StartInitiate ();

			if (defaultStart) {
				StartDressup ();
			}



			// Without auto layout the props parent is moved to its local origin, around which
			// SetPanel3PropsSprites centres the column.
			if (!AutoButtonPosition) {
				Panel3PropsParent.SetLocalPosition (0, 0, 0);
			}
		} else {
			if (isSpriteGetMode) {
				GetModelSprites ();
			}
		}
	}

	void ChangePropSprs(int curCharId){
	}

	public void StartDressup(){
		if (isAdditionlDressup) {
			doneBtn.SetActive (true);
		}
		ShowPanel2 ();
	}

	void StartInitiate(){
		// Grade stays 0 unless runtime sprite-change mode reads it, defaulting to 1.
		if (isruntimePropSprChangeMode) {
			Grade = PlayerPrefs.GetInt ("Grade", 1);
		}

		ChangePropSprs(Grade);

		if (isSpriteGetMode) {
			GetModelSprites ();
		}

		// Slots must be collected before rewards are loaded, as RewardCheck later walks both.
		LevelInitiate ();

		if (isRewardAvailable) {
			RewardSetup ();
		}
	}

	public void VideoAdAvailable(){
		isVideoAdAvailable = true;
		print ("Video Available");
	}

	void RewardSetup(){
		if (isRewardAvailable) {
			rewardChecks = new int[rewardIds.Length];
			for (int i = 0; i < rewardChecks.Length; i++) {
				// A missing key reads as 0, so a reward never unlocked counts as locked.
				rewardChecks [i] = PlayerPrefs.GetInt (levelMode + i, 0);
			}
		}
	}

	void RewardUnlock(){
		// Finds the reward entry matching the cover's myID and stores it as unlocked, then returns
		// the cover to rewardBtnsParent and lets the covered prop drag.
		objMngr = curRewardBtn.GetComponent<ObjManager> ();
		for (int i = 0; i < rewardIds.Length; i++) {
			if (objMngr.myID == rewardIds [i]) {
				rewardChecks [i] = 1;
				PlayerPrefs.SetInt (levelMode + i, 1);
				break;
			}
		}
		// Turning the particle object off and on restarts it before PlayReveal plays it.
		rewardParticle.gameObject.SetActive (false);
		rewardParticle.gameObject.SetActive (true);
		PlayReveal(objMngr.myParts[0]);
		objMngr.btn.name = "Reward-1";
		objMngr.btn.SetActive (false);
		objMngr.btn.transform.SetParent (rewardBtnsParent.transform);
		objMngr.myParts[0].EnableDrag (true);
		// Both links between cover and prop are cleared and myID set to -1, so the cover matches
		// no reward until RewardCheck reuses it.
		objMngr.myParts [0].GetComponent<ObjManager> ().myParts [0] = null;
		objMngr.myParts [0] = null;
		objMngr.myID = -1;
	}
	/// <summary>
	/// This function shows the panel of 3rd panel and set its details. 
	/// </summary>
	/// <param name="partID"> PartID.</param>
	public void ShowPanel3Props(int partID){
		// partID 0 or above opens that part at page 0; -1 and -2 page down and up within
		// curPartID.
		if (partID >= 0) {
			curP3GID = 0;
			curPartID = partID;
			if (bgMove.Length > 0) {
				bgMove [partID].Invoke ();
			}
		} else if (partID == -1) {
			curP3GID++;
		} else if (partID == -2) {
			curP3GID--;
		}
			
		// Every slot is reset first: covers detached and hidden, props made draggable and hidden;
		// SetPanel3PropsSprites shows only the filled slots.
		for (int i = 0; i < panel3PropsImg.Length; i++) {
			objMngr = panel3PropsImg [i].gameObject.GetComponent<ObjManager> ();
			if (i < rewardBtns.Length) {
				rewardBtns [i].SetActive (false);
				rewardBtns [i].transform.SetParent (rewardBtnsParent.transform);
				rewardBtns [i].GetComponent<ObjManager> ().myParts [0] = null;
			}
			objMngr.isDragable = true;
			objMngr.btn.EnableDrag (true);
			objMngr.btn.SetActive (false);
		}

		SetPanel3PropsSprites (partID);

		// RewardCheck and DragCheck must come after, since they read the ids and active states
		// just set.
		RewardCheck ();

		DragCheck ();

		if (isScrollAvailable) {
			panel3S.SetActive (true);
			panel3S.GetComponent<Animator> ().Play ("Pane3Anim");
		} else {
			// With p3Groups[curPartID] of "44", page 0 shows only the down arrow and page 1 only
			// the up arrow; a one-digit entry shows neither.
			if (curP3GID == 0) {
				p3BtnDown.SetActive (p3Groups [curPartID].Length > 1);
				p3BtnUp.SetActive (false);
			} else if (curP3GID == p3Groups [curPartID].Length - 1) {
				p3BtnDown.SetActive (false);
				p3BtnUp.SetActive (true);
			} else {
				p3BtnDown.SetActive (true);
				p3BtnUp.SetActive (true);
			}

			panel3.SetActive (true);
			// The In trigger plays only when a part opens, not on paging.
			if (partID >= 0) {
				panel3.GetComponent<Animator> ().SetTrigger ("In");
			}
		}
		SettingsManager.Instance.BtnClickSnd();
	}

	void SetPanel3PropsSprites(int partID){
		// tempCount becomes the id of the first prop on the page.
		int tempCount = 0;

		if (isScrollAvailable) {
			curItemCount = panel3PropsImg.Length;
			// Scroll mode fills every slot, and part p starts at p * p3ContentPropsCount.
			tempCount = curPartID * p3ContentPropsCount;
		} else {
			// Page size is the digit at curP3GID and earlier digits give the offset: with
			// panel3PropsCount 8, part 1, "35" and page 1, curItemCount is 5, tempCount2 3 and
			// tempCount 11, so ids 11 to 15 show.
			curItemCount = int.Parse (p3Groups [curPartID] [curP3GID].ToString ());

			int tempCount2 = 0;
			for (int i = 0; i < curP3GID; ++i) {
				tempCount2 += int.Parse (p3Groups [curPartID] [i].ToString ());
			}

			tempCount = curPartID * panel3PropsCount + tempCount2;
		}

		GameObject[] tempBtns = new GameObject[curItemCount];

		for (int j = 0; j < tempBtns.Length; j++) {
			tempBtns [j] = panel3PropsImg [j].gameObject;
		}

		// curY totals the column height: starting at minus one gap and adding height plus gap per
		// shown button, n buttons of height h give n*h + (n-1)*gap.
		float curY = -propsGaps [curPartID];
		for (int i = 0; i < curItemCount; i++) {
			// A null sprite leaves its slot hidden and out of curY.
			if (panel3PropsSpr [tempCount + i] != null) {
				objMngr = panel3PropsImg [ tempIndx+  i].gameObject.GetComponent<ObjManager> ();

				if (AutoButtonPosition) {
					CommonManager.SetSpriteG (objMngr.btn, panel3PropsSpr [tempCount + i], panel3, Panel3PropsParent, tempBtns);
				} else {
					if (levelMode == "Bag" && Grade == 4) {
						IndividualPropSize [2] = 50;
					}
					CommonManager.SetSprite (objMngr.btn, panel3PropsSpr [tempCount + i], IndividualPropSize[curPartID]);
				}

				if (modelPropsClrs.Length > 0) {
					objMngr.btn.SetColor (modelPropsClrs [tempCount + i]);
				}

				objMngr.myID = tempCount + i;
				// EndDrag parses this name back into the prop id.
				objMngr.btn.name = (tempCount + i).ToString ();
				RectTransform rtf = objMngr.transform.GetComponent<RectTransform> ();
				curY += rtf.sizeDelta.y + propsGaps [curPartID];
				objMngr.btn.SetActive (true);
			}
		}

		if (AutoButtonPosition) {
			CommonManager.checkHeight ();
		} else { //  non Dynamic Button Positions
			if (!isScrollAvailable) {
				RectTransform rtf = null, rtfp = null;
				// Three 100-high buttons with gap 20 give curY 340, so the first sits at y 120 and
				// the next two at 0 and -120, centring the column on the parent.
				for (int i = 0; i < curItemCount; i++) {
					rtf = panel3PropsImg [i].gameObject.GetComponent<RectTransform> ();
					if (i == 0) {
						rtf.anchoredPosition = Vector2.zero;
						rtf.anchoredPosition = new Vector2 (rtf.anchoredPosition.x, rtf.anchoredPosition.y + ((curY - rtf.sizeDelta.y) / 2));
					} else {
						// Each button starts from the previous one's position and then moves down
						// by half of both heights plus the gap.
						panel3PropsImg [i].transform.position = panel3PropsImg [i - 1].transform.position;
						rtfp = panel3PropsImg [i - 1].gameObject.GetComponent<RectTransform> ();
						rtf.anchoredPosition = new Vector2 (rtf.anchoredPosition.x, rtf.anchoredPosition.y - ((rtf.sizeDelta.y + rtfp.sizeDelta.y) / 2) - propsGaps [curPartID]);
					}
				}
			}
		}
	}

	void RewardCheck(){
		// Each shown prop whose id is a still-locked reward gets the next free cover from
		// rewardBtns, placed on it with rewardBtnOffset, and loses its drag.
		if (isRewardAvailable) {
			rewardBtnCount = 0;
			for (int i = 0; i < curItemCount; i++) {
				objMngr = panel3PropsImg [tempIndx + i].gameObject.GetComponent<ObjManager> ();

				for (int j = 0; j < rewardIds.Length; j++) {
					if ((objMngr.myID == rewardIds [j]) && objMngr.btn.activeSelf) {
						if (rewardChecks [j] == 0) {
							GameObject curRewardBtn = rewardBtns [rewardBtnCount];
							if (isScrollAvailable) {
								curRewardBtn.transform.SetParent (panel3Content.transform);
							} else {
								curRewardBtn.transform.SetParent (Panel3PropsParent.transform);
							}
							curRewardBtn.name = "Reward" + objMngr. myID ;
							curRewardBtn.GetComponent<ObjManager> ().myID = objMngr.myID;
							// Cover and prop point at each other through myParts[0], the links
							// RewardUnlock follows.
							curRewardBtn.GetComponent<ObjManager> ().myParts [0] = objMngr.btn;
							curRewardBtn.SetActive (true);
							curRewardBtn.transform.SetAsLastSibling ();
							curRewardBtn.transform.position = objMngr.btn.transform.position;
							Vector3 tempPos = curRewardBtn.GetPosition ();
							curRewardBtn.SetPosition (tempPos.x + rewardBtnOffset.x, tempPos.y + rewardBtnOffset.y, tempPos.z);
							objMngr.btn.EnableDrag (false);
							objMngr.myParts [0] = rewardBtns [rewardBtnCount];

							float x = objMngr.btn.GetComponent<RectTransform> ().sizeDelta.x;

							float ySi = objMngr.btn.GetComponent<RectTransform> ().sizeDelta.y;

							if (curRewardBtn.transform.GetChild (0) != null) {
								// The cover's first child is shifted back by the opposite offset
								// and sized like the prop, so it lies exactly over it.
								curRewardBtn.transform.GetChild (0).transform.localPosition = Vector3.zero;
								Vector3 tempPos2 = curRewardBtn.transform.GetChild (0).gameObject.GetPosition ();
								curRewardBtn.transform.GetChild (0).gameObject.SetPosition (tempPos2.x + (rewardBtnOffset.x * -1), tempPos2.y + (rewardBtnOffset.y * -1), tempPos2.z);
								curRewardBtn.transform.GetChild (0).GetComponent<RectTransform> ().sizeDelta = new Vector2 (x, ySi);
							}

							rewardBtnCount++;
						}
						// Stops at the first matching reward id, locked or not.
						break;
					}
				}
			}
		}
	}

	void DragCheck(){
		// Props listed here stop all three drag handlers, leaving only OnClick.
		for (int i = 0; i < nonDragableIds.Length; i++) {
			for (int j = 0; j < curItemCount; j++) {
				objMngr = panel3PropsImg [j].gameObject.GetComponent<ObjManager> ();
				if (objMngr.myID == nonDragableIds [i]) {
					objMngr.isDragable = false;
					break;
				}
			}
		}
	}

	public void ShowPanel2Group(int groupID){
		// Any other id changes no group but still plays the click.
		if (groupID == 0) {
			panel2G1.SetActive (true);
			panel2G2.SetActive (false);
		} else if  (groupID == 1) {
			panel2G1.SetActive (false);
			panel2G2.SetActive (true);
		}
		SettingsManager.Instance.BtnClickSnd();
	}

	public void ShowPanel2Content(int y){
		// The jump to 0 or 500 changes the scrollbar, so Scroll2 and Scroll3 are muted for 0.2
		// seconds, until EnableScroll, to keep the arrows set here.
		scrollable = false;
		if (y == 0) {
			panel2Content.anchoredPosition = new Vector2 (panel2Content.anchoredPosition.x, 0);
			p2BtnUp.SetActive (false);
			p2BtnDown.SetActive (true);
		} else {
			panel2Content.anchoredPosition = new Vector2 (panel2Content.anchoredPosition.x, 500);
			p2BtnDown.SetActive (false);
			p2BtnUp.SetActive (true);
		}
		Invoke ("EnableScroll", 0.2f);
		SettingsManager.Instance.BtnClickSnd();
	}

	void EnableScroll(){
		scrollable = true;
	}

	public void ShowPanel3Content(int y){
		scrollable = false;
		if (y == 0) {
			panel3Content.anchoredPosition = new Vector2 (panel3Content.anchoredPosition.x, 0);
			p3BtnUpS.SetActive (false);
			p3BtnDownS.SetActive (true);
		} else {
			panel3Content.anchoredPosition = new Vector2 (panel3Content.anchoredPosition.x, 470);
			p3BtnDownS.SetActive (false);
			p3BtnUpS.SetActive (true);
		}
		Invoke ("EnableScroll", 0.2f);
		SettingsManager.Instance.BtnClickSnd();
	}

	public void Scroll2(Scrollbar scrl)
	{
		if (scrollable) {
			if (ValueCheck (scrl.value) == 0) {
				p2BtnDown.SetActive (true);
				p2BtnUp.SetActive (false);
			} else if (ValueCheck (scrl.value) == 2) {
				p2BtnDown.SetActive (false);
				p2BtnUp.SetActive (true);
			} else{
				p2BtnDown.SetActive (true);
				p2BtnUp.SetActive (true);
			}
		}
	}

	public void Scroll3(Scrollbar scrl)
	{
		if (scrollable) {
			if (ValueCheck (scrl.value) == 0) {
				p3BtnDownS.SetActive (true);
				p3BtnUpS.SetActive (false);
			} else if (ValueCheck (scrl.value) == 2) {
				p3BtnDownS.SetActive (false);
				p3BtnUpS.SetActive (true);
			} else{
				p3BtnDownS.SetActive (true);
				p3BtnUpS.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Maps a vertical scrollbar value to a band: 0.9 gives 0 (top, only the down arrow), 0.5 gives
	/// 1 and 0.1 gives 2 (bottom, only the up arrow).
	/// </summary>
	int ValueCheck(float ft){
		if (ft < 0.3f) {
			return 2;
		} else if(ft > 0.7f) {
			return 0;
		} else {
			return 1;
		}
	}

	public void BeginDragDublicateObj(GameObject obj){
		curObj = obj;
		startPos = obj.transform.position;
	}
	public void OnDragDublicateObj(){
		curObj.getMousePosition ();
	}

	public void EndDragDublicateObj(){
		// Dropped farther than runObjHitVal from the runtime part, the copy goes back to where its
		// drag began; otherwise it stays.
		float hit = Vector3.Distance (modelParts [runtimeObjPartId].transform.position, curObj.transform.position);
		if (hit > runObjHitVal) {
			curObj.transform.position = startPos;
		} else {
			SettingsManager.Instance.DropSnd();
		}
	}

	public void BeginDrag(GameObject obj){
		curObj = obj;
		curObjMngr = obj.GetComponent<ObjManager> ();
		// startPos is saved only for draggable objects, and OnDrag and EndDrag check the same
		// flag, so a non-draggable prop never moves.
		if(curObjMngr.isDragable)
		{
			startPos = obj.transform.position;
		}
	}
	public void OnDrag(){
		if(curObjMngr.isDragable){
			curObj.getMousePosition ();
		}
	}
	public void EndDrag(){

		if(curObjMngr.isDragable){
			// Current drag object to be parented under Panel3Content.
			if (isScrollAvailable) {
				curObj.transform.SetParent (panel3Content.transform);
			}

			SettingsManager.Instance.StopSounds();

			// Distance is measured to the part now open in panel 3.
			float hit = Vector2.Distance (modelParts [curPartID].transform.position, curObj.transform.position);
			int objId = int.Parse (curObj.name);

			// In runtime-create mode a copy goes under the model part and the part counts as done;
			// the dragged button still returns below.
			if (isRuntimeObjCreateMode && curPartID == runtimeObjPartId) {
				if (hit < runObjHitVal) {
					print ("Cur pos:+" + curObj.transform.position);
					CommonManager.CreateGameObject (extra, curObj.GetSprite (), curObj, modelParts [curPartID].transform, 50);
					PlayReveal(curObj);
					LevelDoneCheck ();
				}
			} else {
				if (hit < hitValue) {
					if (isPartsHideMode && curPartID == 0) {
						modelParts [2].SetActive (false);
					}

					if (isEyeClrChangeMode && curPartID == eyeChangPartId) {
						extra.SetColor (eyeClrs [objId]);
					}
					bool notScalable = false;
					// dressPartIds parts skip the pop animation; colorPartIds parts get a colour
					// instead of a sprite.
					for (int i = 0; i < dressPartIds.Length; i++) {
						if (curPartID == dressPartIds [i]) {
							notScalable = true;
						}
					}

					bool colorChange = false;
					for (int i = 0; i < colorPartIds.Length; i++) {
						if (curPartID == colorPartIds [i]) {
							colorChange = true;
						}
					}

					// With a dummy, the part's fill drops to 0 and the dummy shows; ValueUpdate is
					// given the names of FillUpdate and a hide method here, which copy the new
					// look into the dummy and hide it.
					if (modelPartsDummy.Length > 0) {
						if (modelPartsDummy [curPartID] != null) {
							modelParts [curPartID].FillValue (0);
							modelPartsDummy [curPartID].SetActive (true);
							if (extras.Length > 0) {
								extras[curPartID].FillValue (0);
								extraDummyies [curPartID].SetActive (true);
							}
							if (!colorChange) {
								modelParts [curPartID].ValueUpdate (0, 1, 0.3f, this.gameObject, "FillUpdate", "HideDummy");
								if (extras.Length > 0) {
									extras [curPartID].ValueUpdate (0, 1, 0.3f, this.gameObject, "FillUpdateExtra", "HideExtrDummy");
								}
							} else {
								modelParts [curPartID].SetColor (modelPropsClrs [objId]);
								modelParts [curPartID].ValueUpdate (0, 1, 0.3f, this.gameObject, "FillUpdate", "HideDummyColor");
								if (extras.Length > 0) {
									extras [curPartID].ValueUpdate (0, 1, 0.3f, this.gameObject, "FillUpdateExtra", "HideExtrDummy");
								}
							}
						} else if (!notScalable) {
							modelParts [curPartID].popUp (0, 1, 0.7f);
							if (extras.Length > 0) {
								extras [curPartID].popUp (0, 1, 0.7f);
							}
						}
					}
					else if (!notScalable) {
						modelParts [curPartID].popUp (0, 1, 0.7f);
						if (extras.Length > 0) {
							extras [curPartID].popUp (0, 1, 0.7f);
						}
					}

					// The new sprite or colour is set as the fill starts, while the dummy, last
					// synced by HideDummy, still shows the previous choice.
					if (!colorChange) {
						modelParts [curPartID].SetSprite (modelPropsSpr [objId], 100, true);
						if (extras.Length > 0) {
							extras [curPartID].SetSprite (modelPropsSpr [objId], 100, true);
						}
					} else {
						modelParts [curPartID].SetColor (modelPropsClrs [objId]);
					}
					rewardParticle.gameObject.SetActive (false);
					rewardParticle.gameObject.SetActive (true);
					PlayReveal(modelParts [curPartID]);

					if (isSpriteSetMode) {
						// GetModelSprites, here and in DressupSpriteControl, reads this key back.
						PlayerPrefs.SetInt ("DecorParts" + levelMode + curPartID, objId);
					}

					if (isNeededToReception) {
						CommonManager.dress [curPartID] = modelPropsSpr [objId];
						print ("From dress set  PartID "+curPartID);
					}

					// Additional dressup shows the done button on the first hit; otherwise every
					// part must be set.
					if (isAdditionlDressup) {
						LevelDone ();
					} else {
						LevelDoneCheck ();
					}
				}
			}
			// Hit or miss, the dragged button returns to startPos; only the model part changes.
			curObj.transform.position = startPos;
		}

	}

	/// <summary>
	/// The fill and hide callbacks read curPartID when called, not when the fill began.
	/// </summary>
	void FillUpdate(float val){
		modelParts [curPartID].FillValue (val);
	}

	void FillUpdateExtra(float val){
		extras [curPartID].FillValue (val);
	}

	void HideDummy(){
		// Copying the new sprite into the dummy lets the next drop on this part show it
		// underneath.
		modelPartsDummy [curPartID].SetSprite(modelParts [curPartID].GetSprite(), 100, false);
		modelPartsDummy [curPartID].SetActive (false);
	}

	void HideExtrDummy(){
		extraDummyies [curPartID].SetSprite(modelParts [curPartID].GetSprite(), 100, false);
		extraDummyies [curPartID].SetActive (false);
	}

	void HideDummyColor(){
		modelPartsDummy [curPartID].SetColor(modelParts [curPartID].GetColor());
		modelPartsDummy [curPartID].SetActive (false);
	}
	/// <summary>
	/// Moves the reward particle to obj and plays it with the reveal sound.
	/// </summary>
	void PlayReveal(GameObject obj){
		SettingsManager.Instance.RevealSnd();
		rewardParticle.gameObject.SetPosition (obj);
		rewardParticle.Play ();
	}



	public void OnClick(GameObject obj){
		curObj = obj;
		curObjMngr = obj.GetComponent<ObjManager> ();
		if(!curObjMngr.isDragable)
		{
			print ("On click " + curObjMngr.myID);
		}
	}

	void LevelDoneCheck(){
		// The count is rebuilt each call, so repeat drops on one part count once; with four parts,
		// done shows on the drop that sets the fourth distinct part.
		noOfPartCompleted = 0;
		isPartsCompleted [curPartID] = true;
		for (int i = 0; i < isPartsCompleted.Length; i++) {
			if (isPartsCompleted [i]) {
				noOfPartCompleted++;
			}
		}

		if (noOfPartCompleted >= isPartsCompleted.Length) {
			LevelDone ();
		}
	}

	void ShowPanel2(){
		if (isScrollAvailable) {
			panel2S.SetActive (true);
			panel2.SetActive (false);
		} else {
			panel2S.SetActive (false);
			panel2.SetActive (true);
			panel2.GetComponent<Animator> ().SetTrigger ("In");
		}
	}

	void LevelInitiate(){
		if (isScrollAvailable) {
			// Slots come from whichever container the mode uses, and the cover parent moves under
			// the matching panel.
			panel3PropsImg = new Image[p3ContentPropsCount];
			for (int i = 0; i < panel3PropsImg.Length; i++) {
				panel3PropsImg [i] = panel3Content.transform.GetChild (i).GetComponent<Image> ();
			}
			scrollable = true;

			rewardBtnsParent.transform.SetParent (panel3S.transform);

		} else {
			panel3PropsImg = new Image[P3PropsCount];

			for (int i = 0; i < panel3PropsImg.Length; i++) {
				panel3PropsImg [i] = Panel3PropsParent.transform.GetChild (i).GetComponent<Image> ();
			}

			rewardBtnsParent.transform.SetParent (panel3.transform);
		}

		rewardBtns = new GameObject[rewardBtnsParent.transform.childCount];
		for (int i = 0; i < rewardBtns.Length; i++) {
			rewardBtns [i] = rewardBtnsParent.transform.GetChild (i).gameObject;
		}

		// Loops over modelPropsSpr, so panel3PropsSpr must be at least as long.
		for (int i = 0; i < modelPropsSpr.Length; i++) {
			if (panel3PropsSpr [i] == null) {
				panel3PropsSpr [i] = modelPropsSpr [i];
			}
		}

		if (AutoButtonPosition) {
			// Auto layout hands the first four slots, panel3 and the props parent to CommonManager
			// statics before SetSpriteG is called.
			CommonManager.parentStartY = Panel3PropsParent.transform.localPosition.y;

			CommonManager.Btns = new GameObject[4];

			for (int i = 0; i < CommonManager.Btns.Length; i++) {
				CommonManager.Btns[i] = panel3PropsImg[i].gameObject;
			}

			CommonManager.panel3 = panel3;

			CommonManager.resize = Panel3PropsParent;
		}

		if (isSpriteGetMode) {
			GetModelSprites ();
		}
	}

	/// <summary>
	/// Restores each part's saved prop id; unsaved part i defaults to i * panel3PropsCount, so part
	/// 3 with 8 gets prop 24.
	/// </summary>
	void GetModelSprites(){
		// For save Sprites.
		for (int i = 0; i < modelParts.Length; i++) {
			bool colorChange = false;
			for (int j = 0; j < colorPartIds.Length; j++) {
				if (i == colorPartIds [j]) {
					colorChange = true;
				}
			}
			if (colorChange) {
				if (modelPartsDummy.Length > 0 && modelPartsDummy [i] != null) {
					modelPartsDummy [i].SetColor (modelPropsClrs [PlayerPrefs.GetInt ("DecorParts" + levelMode + i, i * panel3PropsCount)]);
				}
				modelParts [i].SetColor (modelPropsClrs [PlayerPrefs.GetInt ("DecorParts" + levelMode + i, i * panel3PropsCount)]);
			} else {
				if (modelPartsDummy.Length > 0) {
					if (modelPartsDummy [i] != null) {
						modelPartsDummy [i].SetSprite (modelPropsSpr [PlayerPrefs.GetInt ("DecorParts" + levelMode + i, i * panel3PropsCount)], 100, false);
					}
				}
print ("jkjdkajskdjskajdksaj" + PlayerPrefs.GetInt ("DecorParts" + levelMode + i));
				modelParts [i].SetSprite (modelPropsSpr [PlayerPrefs.GetInt ("DecorParts" + levelMode + i, i * panel3PropsCount)], 100, true);
			}
		}
	}
	void LevelDone(){
		doneBtn.SetActive (true);
	}

	/// <summary>
	/// Closes both panels, stops dragging on this object and optionally hides it before OnComplete
	/// runs.
	/// </summary>
	public void LevelFinished(){
		SettingsManager.Instance.BtnClickSnd();
		doneBtn.SetActive (false);
		panel2.GetComponent<Animator> ().SetTrigger ("Out");
		panel3.GetComponent<Animator> ().SetTrigger ("Out");
		this.gameObject.EnableDrag (false);
		if (isLastHide) {
			this.gameObject.SetActive (false);
		}
		OnComplete.Invoke ();
		if (isRuntimeObjCreateMode) {
			CommonManager.objCount = modelParts [runtimeObjPartId].Length ();
		}
	}

	/// <summary>
	/// Closes the panels like LevelFinished but fires no completion.
	/// </summary>
	public void HidePanels(){
		SettingsManager.Instance.BtnClickSnd();
		doneBtn.SetActive (false);
		panel2.GetComponent<Animator> ().SetTrigger ("Out");
		panel3.GetComponent<Animator> ().SetTrigger ("Out");
	}


	/// <summary>
	/// Shows the next button, the optional win particle and the finish sound.
	/// </summary>
	public void LevelFinished1() {
		nextBtn.SetActive (true);
		if (winParticle != null) {
			winParticle.SetActive (true);
		}
		SettingsManager.Instance.LevelFinishSnd();
	}

}
