/*
 * Shows the dream object with the next word from words, at a random entry of poses, and hides it
 * 1.4 seconds after the latest show.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DreamControl : MonoBehaviour {

	public GameObject dream;
	public Text dreamTxt;

	public string[] words;
	public GameObject[] poses;

	int count;
	float dreamScale;
	int[] randAry;

	void Start () {
		randAry = new int[words.Length];
		randAry = ExtensionMethods.GenerateRandArray (randAry, randAry.Length);
		dreamScale = dream.transform.localScale.x;
		dream.SetActive (false);
	}	
	
	void Update () {
		
	}
	

	public void ShowDream(){
		
		// count walks randAry and wraps to 0 after words.Length shows; with 3 words it reads
		// randAry[0], [1], [2], then [0] again.
		dreamTxt.text = words [randAry [count]];
		if (iTween.Count (dream) > 0) {
			iTween.Stop (dream);
		}
		if (poses.Length > 0) {	
			int n = UnityEngine.Random.Range (0, poses.Length);
			dream.SetPosition (poses [n]);	
			dream.SetRotation (poses [n]);	
		} 
		dream.SetScale (dreamScale);
		dream.DreamShow ();
		count++;
		if (count >= words.Length) {
			count = 0;
		}
		// HideDream is called by name 1.4 seconds after the latest show.
		CancelInvoke ("HideDream");
		Invoke ("HideDream", 1.4f);
	}

	public void HideDream(){
		dream.DreamHide ();
	}

	void OnDisable(){
		if (iTween.Count (dream) > 0) {	
			iTween.Stop (dream);
		}
	}
}
