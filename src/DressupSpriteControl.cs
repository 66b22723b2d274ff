/*
 * Applies each model part's saved prop choice at start, reading the PlayerPrefs keys that
 * DressupManagerWOVideoAd writes in sprite-set mode.
 */
using UnityEngine;

public class DressupSpriteControl : MonoBehaviour {

	public string levelMode;

	public int panel3PropsCount;

	public GameObject[] modelParts;

	public int[] colorPartIds;

	public Color[] modelPropsClrs;

	public Sprite[] modelPropsSpr;

	// Use this for initialization
	void Start () {
		GetModelSprites ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Parts in colorPartIds take a colour, others a sprite; an unsaved part i uses id i *
	/// panel3PropsCount, so part 2 with 6 gets 12.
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
				modelParts [i].SetColor (modelPropsClrs [PlayerPrefs.GetInt ("DecorParts" + levelMode + i, i * panel3PropsCount)]);
			} else {
				modelParts [i].SetSprite (modelPropsSpr [PlayerPrefs.GetInt ("DecorParts" + levelMode + i, i * panel3PropsCount)], 100, true);
			}
		}
	}
}
