/*
 * Each checkCharacter call takes the next index from characterOrder and uses it to pick the
 * typewriter's lip control and the popup sprite; calls after the last index do nothing.
 */
using UnityEngine;

public class Popupchange : MonoBehaviour {
	public GameObject popup;
	public LipControl[] lips;
	public Sprite[] popupSpr;
	public int[] characterOrder;
	int charcount;
	public Typewritter type;

	public void checkCharacter(){
		if(charcount < characterOrder.Length) {

			type.lipCtrl = lips[characterOrder[charcount]];
			popup.SetSprite(popupSpr[characterOrder[charcount]]);

			charcount++;
		}
	}
}
