/*
 * Holds game-wide static state (ids, flags, counters, shared sprites) and static helpers used from
 * other scripts. The helpers shuffle index arrays, build and size UI Image objects from sprites,
 * break a money total into coin objects, keep the coin count and level-unlock strings in
 * PlayerPrefs, and lay out a vertical column of buttons. The button layout reads the static Btns,
 * panel3, resize and parentStartY, so those must be assigned before checkHeight runs. checkHeight
 * shrinks the buttons until they fit and then hands off to setPosition.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;

public class CommonManager : MonoBehaviour {
	public static int objCount,
	curCharId, countryId,
	curCustId, customerType,
	curClothId, clothType, serveCount;
	public static Sprite[] dress = new Sprite[15];
	public static bool isMaked = false;
	public static bool isCleanCompleted = false;
	public static bool isProductShop = false;
	public static int[] countryIds = new int[4];
	public static int[] customerIds = new int[3];

	public static bool isCustomerEntered, isSprAssigned;

	public static GameObject panel3, resize;
	public static GameObject[] Btns;
	public static Sprite[] panel3props;
	public static Rect[] pos = new Rect[4];
	public static float btnHeight, btnSpace, parentStartY, scaleVall;
	public static Color myColor = Color.white;
	public static int custCount = 0;
	public static int TotalcustCount = 0;
	public static bool isClaimed;

	#region CommonFunctions
	/// <summary>
	/// Draws indices from a pool without replacement, so ary receives a random permutation of
	/// 0..maxN-1, for example 2,0,1 for maxN 3. ary must hold at least maxN items; it is filled in
	/// place and returned.
	/// </summary>
	public static int[] GenerateRandArray1(int[] ary, int maxN)
	{
		int m = 0;
		List<int> r = new List<int>();
		for(int i=0;i<maxN;i++)
		{
			r.Add (i);
		}

		for(int i=0;i<maxN;i++)
		{
			m = Random.Range (0, r.Count);
			ary[i] = r [m];
			r.RemoveAt (m);
		}
		return ary;
	}
	/// <summary>
	/// Pixel size is the sprite's world-unit bounds times ratio, so a sprite 1.28 units wide at
	/// ratio 100 becomes 128 wide. The object needs both an Image and a RectTransform.
	/// </summary>
	public static GameObject SetSprite(GameObject obj, Sprite spr, float ratio = 100f){
		float width = 0, height = 0;
		obj.GetComponent<Image>().sprite = spr;
		width = spr.bounds.size.x * ratio;
		height = spr.bounds.size.y * ratio;
		obj.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
		return obj;
	}
	/// <summary>
	/// Unlike the other overloads, this one requires an ObjManager on the prefab and names the copy
	/// after itemID.
	/// </summary>
	public static GameObject CreateGameObject(GameObject obj, Sprite spr, Vector3 pos, Transform parentObj, int itemID = 0,
		float ratio = 100f, int groupID = 0)
	{
		GameObject runTObj;
		runTObj = Instantiate (obj, pos, Quaternion.identity);
		runTObj.transform.SetParent (parentObj);
		runTObj.transform.localScale = obj.GetScale ();
		ObjManager om = runTObj.GetComponent<ObjManager> ();
		om.myID = itemID;
		om.myGroup = groupID;

		runTObj.name = itemID.ToString ();
		runTObj.SetActive (true);
		return SetSprite (runTObj, spr, ratio);
	}
	public static GameObject CreateGameObject(GameObject obj, Sprite spr, Vector3 pos, Transform parentObj,
		float ratio = 100f)
	{
		GameObject runTObj;
		runTObj = Instantiate (obj, pos, Quaternion.identity);
		runTObj.transform.SetParent (parentObj);
		runTObj.transform.localScale = obj.GetScale ();
		runTObj.SetActive (true);
		return SetSprite (runTObj, spr, ratio);
	}
	public static GameObject CreateGameObject(GameObject obj, Sprite spr, GameObject posObj, Transform parentObj,
		float ratio = 100f)
	{
		GameObject runTObj;
		runTObj = Instantiate (obj, posObj.transform.position, Quaternion.identity);
		runTObj.transform.SetParent (parentObj);
		runTObj.transform.localScale = obj.GetScale ();
		runTObj.SetActive (true);
		return SetSprite (runTObj, spr, ratio);
	}

	public static GameObject CreateGameObject(GameObject obj, Vector3 pos, Transform parentObj,
		float ratio = 100f)
	{
		GameObject runTObj;
		runTObj = Instantiate (obj, pos, Quaternion.identity);
		runTObj.transform.SetParent (parentObj);
		runTObj.transform.localScale = obj.GetScale ();
		runTObj.SetActive (true);

		return runTObj;
	}

	/// <summary>
	/// Greedy change-making that walks moneyVal from the last index down, so values must be in
	/// ascending order for the largest coins to be used first. With values {1,5,10} and total 17,
	/// it creates one 10, one 5 and two 1 objects. Any remainder smaller than every value creates
	/// nothing. Each object's group is its denomination index.
	/// </summary>
	public static GameObject[] GenerateMoney(int totalValue, GameObject runTimeObj, Sprite[] moneySprs, 
		int[] moneyVal, Transform parentObj, float spriteRatio = 100f){
		List<GameObject> moneyObj = new List<GameObject>();

		for (int i = (moneyVal.Length-1); i >= 0; i--) {
			if (totalValue <= 0)
				break;
			while (totalValue >= moneyVal [i]) {
				totalValue -= moneyVal [i];
				Vector3 pos = parentObj.transform.position;
				// The integer overload of Random.Range excludes the max, so each offset is -1 or
				// 0.
				float rx = Random.Range (-1, 1);
				float ry = Random.Range (-1, 1);
				pos = new Vector3 (pos.x + rx, pos.y + ry, pos.z);
				moneyObj.Add (CommonManager.CreateGameObject (runTimeObj, moneySprs[i], pos, parentObj, moneyVal[i],
					spriteRatio, i));
			}
		}
		return moneyObj.ToArray ();
	}
	public static Animator EyeControl(Animator ac, string stateName){

		// Plays the state only when layer 0 is not already in it, so repeated calls do not restart
		// the animation.
		if (ac.GetCurrentAnimatorStateInfo (0).IsName (stateName)) {
		}
		else {
			ac.Play (stateName);
		}
		return ac;
	}

	public static void AddCoins(int n)
	{
		// Read-modify-write of the stored total, starting from 0 when the key is absent.
		int m = PlayerPrefs.GetInt ("CoinCount", 0);
		m += n;
		PlayerPrefs.SetInt ("CoinCount", m);
	}

	public static void RemoveCoins(int n)
	{
		int m = PlayerPrefs.GetInt ("CoinCount", 0);
		m -= n;
		PlayerPrefs.SetInt ("CoinCount", m);
	}

	/// <summary>
	/// Treats str as one flag character per level and sets position n to "1". For example, "1000"
	/// with n 2 gives "1010". n must be inside the string.
	/// </summary>
	public static string UpdateLevels(string str, int n){
		string[] myStr = new string[str.Length];
		for (int i = 0; i < str.Length; i++) {
			myStr [i] = str [i].ToString ();
		}
		myStr [n] = "1";
		str = string.Empty;
		for (int i = 0; i < myStr.Length; i++) {
			str += myStr [i];
		}
		return str;
	}
	public static void AddLevels(string levelName, int levelCount){
		string str = string.Empty;
		// An absent key reads as an empty string, so the first call with levelCount 3 stores
		// "000".
		str = PlayerPrefs.GetString(levelName);
		string[] myStr = new string[str.Length + levelCount];
		for (int i = 0; i < myStr.Length; i++) {
			if (i < str.Length) {
				myStr [i] = str [i].ToString ();
			} else {
				myStr [i] = "0";
			}
		}
		str = string.Empty;
		for (int i = 0; i < myStr.Length; i++) {
			str += myStr [i];
		}
		PlayerPrefs.SetString (levelName, str);

		print ("Add Level str " + str);
	}

	/// <summary>
	/// Fits the sprite to a width of 130 while keeping its aspect ratio, flooring the height. A
	/// 2.6×1.3 unit sprite becomes 130×65. Narrower sprites are widened to 130 as well.
	/// </summary>
	public static GameObject SetSpriteG(GameObject obj, Sprite spr, GameObject _panel3, GameObject _resize, GameObject[] _Btns){
		float width = 0, height = 0;
		obj.GetComponent<Image>().sprite = spr;
		width = spr.bounds.size.x * 130f;
		height = spr.bounds.size.y * 130f;
		float aspectRatio = width / height;
		for(; width > 130f ; width--)
		{}
		width = 130f;
		height = width / aspectRatio;
		height = Mathf.Floor (height);
		obj.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
		return obj;
	}

	/// <summary>
	/// Narrows by one unit and recomputes the floored height from the old ratio, so 100×50 becomes
	/// 99×49.
	/// </summary>
	public static GameObject resizeButtons(GameObject obj, Rect rect)
	{
		float width = 0, height = 0;
		width = rect.width;
		height = rect.height;
		float aspectRatio = width / height;
		width -= 1;
		height = width / aspectRatio;
		height = Mathf.Floor (height);

		obj.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
		return obj;
	}
	/// <summary>
	/// Repeats, shrinking every button by one unit per pass, until the summed heights fit the panel
	/// height minus 77 and 3 per gap. pos has four slots, so Btns may hold at most four buttons.
	/// </summary>
	public static void checkHeight()
	{
		float sum = 0;
		for (int i = 0; i < Btns.Length; i++) {
			pos[i] = Btns [i].GetComponent<RectTransform> ().rect ;
			sum += pos[i].height;
		}
		btnHeight = sum;
		btnSpace = (panel3.GetComponent<RectTransform> ().rect.height - 77f - btnHeight) / (Btns.Length + 1);
		float parentActualHeight = (panel3.GetComponent<RectTransform> ().rect.height - 77f) - (Btns.Length + 1) * 3;

		if (sum > parentActualHeight) {
			for (int i = 0; i < Btns.Length; i++)
				resizeButtons (Btns [i], pos [i]);
			checkHeight ();
		} else {
			setPosition ();
		}
	}
	public static void setPosition()
	{
		// Top of the first button sits at the parent's origin. Each later button goes below the
		// previous one by both half-heights plus btnSpace.
		Btns[0].transform.localPosition = new Vector3(0f, -(Btns[0].GetComponent<RectTransform> ().rect.height/2f),0f);
		for (int i = 1; i < Btns.Length; i++) {
			float newPos = Btns[i-1].GetComponent<RectTransform> ().anchoredPosition.y - 
				(Btns[i-1].GetComponent<RectTransform> ().rect.height/2f + btnSpace + Btns[i].GetComponent<RectTransform> ().rect.height / 2f);
			Btns [i].transform.localPosition = new Vector3 (0f, newPos, 0f);
		}
		// Half of the vertical space the buttons leave unused, which shifts resize down from
		// parentStartY.
		float height = ((panel3.GetComponent<RectTransform> ().rect.height - 77) - (btnHeight + btnSpace * (Btns.Length - 1))) / 2;
		resize.transform.localPosition =new Vector3 (0f, parentStartY - height, 0f);
	}
	#endregion
}
