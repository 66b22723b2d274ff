using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class CleanToolSetup : MonoBehaviour {

	public DreamControl dreamCtrl;

	public GameObject nextBtn, moreBtn, doneBtn; 				
	public GameObject hAd;										
	public GameObject arrow;
	public GameObject hand;
	public GameObject loader;									
	public GameObject bar;										
	public GameObject toolHit;									
	public GameObject animator;									
	public GameObject shamppastParent, bloodParent, animShamp;  
	public GameObject runObj;									
	public GameObject myPopup, myPart, startPos;				

	public Transform dragParent;								
	float rigBodyHitTime = 1.0f;								
	public int soundIndex;
	int curStep;												
	public int cleanId;
	int showerMode;
	int childIndex;												
	float loadingend = 0.98f;
	public int particleEmitRate;								
	public float hitValue, fadeValue, rotZ;
	public float maxScale, maxFadeVal;
	public bool defaultStart, isFirstMove, isLastMove, isLastHide, isParticleOnType, isPlusMode, isScaleFade, isRigBodyMode;
	public bool isVibrate;
	public ParticleSystem rewP;

	public GameObject[] dust, dust1, enableObjs;				
	public ParticleSystem[] dustParticles, dust1Particles;		

	float dist;													
	float dustRigCount, 												
	startRotZ;													
	float[] dustHitTimes;										
	float scaleVal;												
	GameObject curObj;											
	GameObject curHitObj;										
	bool isCleanStart;											
	Vector3 Pos;												
	Sprite mySpr;												
	Transform tempParent;										
	public ParticleSystem cleanParticle;								
	public Sprite dragSpr, endSpr;								

	[Space(12.0f)]
	public EyeBlinkControl[] eyes;
	public UnityEngine.Events.UnityEvent OnComplete;
	Rigidbody2D[] dustRigs;										
	GameObject[] shampPastes;									
	GameObject endObj;											
	GameObject[] bloods = new GameObject[0];										
	bool[] isDustCompleted, isDust1Completed;					

	void Start(){
		if(isRigBodyMode){
			dustHitTimes = new float[dust.Length];
			dustRigs = new Rigidbody2D[dust.Length];
			for(int i = 0; i < dustRigs.Length; i++)
			{
				dustRigs[i] = dust[i].GetComponent<Rigidbody2D>();
			}
		}
		if(dustParticles.Length > 0)isDustCompleted = new bool[dust.Length];
		if(dust1Particles.Length > 0)isDust1Completed = new bool[dust1.Length];
		startRotZ = this.gameObject.transform.eulerAngles.z;
		this.gameObject.EnableDrag (false);
		if (defaultStart) {
			if (isFirstMove) {
				this.gameObject.transform.parent.gameObject.moveFromEffect (startPos, iTween.EaseType.easeOutBack, 1.0f, this.gameObject, "StartCleanTool");
			} else {
				StartCleanTool ();
			}
		}
	}

	
	public void StartCleanTool(){
		
		if (myPopup != null)
			myPopup.SetActive (true);
		else
			ShowTool ();
	}

	public void ShowTool(){
		this.gameObject.SetActive (true);
		this.gameObject.VisibleObj (true);
		isCleanStart = true;
		if (dust.Length > 0)			endObj = dust [0];			
		else if (shamppastParent != null) {
			shampPastes = new GameObject[shamppastParent.transform.childCount];
			shampPastes.getObjectsFromGroup (shamppastParent);
			endObj = shampPastes [0];
		}
		if (bloodParent != null) {
			bloods = new GameObject[bloodParent.transform.childCount];
			bloods.getObjectsFromGroup (bloodParent);
		}
		if (endObj != null)				hand.arrowhandAnim (this.gameObject, endObj, 1.0f);			
		if (arrow != null && endObj != null && cleanId != 1) {
			arrow.SetPosition (endObj);
			arrow.SetActive (true);
		}
		if (enableObjs.Length > 0)
			enableObjs.Active (true);
	}

	void Update(){
	}

	
	public void BeginDrag(){
		if (isCleanStart) {
			hand.HideHand ();
			if (arrow != null)
				arrow.SetActive (false);
			curObj = this.gameObject;
			Pos = curObj.transform.position;
			loader.SetActive (true);
			setSounds ();		
			curObj.SetRotation (0f, 0f, rotZ);
			if (cleanParticle != null)
				cleanParticle.gameObject.SetActive (true);
			if (dragSpr != null) {										
				mySpr = curObj.GetSprite();
				curObj.SetSprite (dragSpr, 100f, true);
			}
			if (animator != null)
				animator.EnableAnimation (true);
			if (toolHit != null)				curHitObj = toolHit;
			else 								curHitObj = curObj;

			if (dragParent != null) {											
				childIndex = curObj.transform.GetSiblingIndex ();				
				tempParent = curObj.transform.parent;
				curObj.transform.SetParent (dragParent);
			}
		}
	}

	public void BeginDragShamp(GameObject obj) {
		if (isCleanStart) {
			hand.HideHand ();
			curObj = obj;
			Pos = curObj.transform.position;
		}
	}

	public void BeginDragfinger(){
		setSounds ();
		runObj.SetActive (false);
		loader.SetActive (true);
		arrow.SetActive (false);
		if (cleanParticle != null)
			cleanParticle.gameObject.SetActive (true);
	}

	IEnumerator DestroyRigObj(int n) {
		yield return new WaitForSeconds (1.0f);
		dust [n].SetActive(false);
	}

	public void onDrag(){
		if (isCleanStart) {
			curObj.getMousePosition();
			if (isRigBodyMode == true) {										
				for (int i = 0; i < dust.Length; i++) {
					if (dustRigs [i].simulated == false) {
						dist = curHitObj.getDistance (dust [i]);
						if (dist < hitValue) {
							if (dustHitTimes [i] < rigBodyHitTime)
								dustHitTimes [i] += fadeValue;
							else {
								dustRigs [i].simulated = true;
								dustRigCount++;
								scaleVal = dustRigCount / dust.Length;
								bar.transform.localScale = 
									new Vector3 (scaleVal, 1.0f, 1.0f);

								StartCoroutine(DestroyRigObj(i));

								ProgressEndCheck ();
							}
						}
					}
				}
			}
			else if (isPlusMode == false) {								
				for (int i = 0; i < dust.Length; i++) {
					if (dust [i].getAlpha () > 0.0f) {
						dist = curHitObj.getDistance (dust [i]);
						if (dist < hitValue) {
							if (cleanParticle != null && !isParticleOnType)
								cleanParticle.Emit (particleEmitRate);
							EyeClose ();
							dust [i].setAlpha (dust [i].getAlpha () - fadeValue);
							if (dustParticles.Length > 0 && dust [i].getAlpha () <= 0.1f && !isDustCompleted [i]) {
								isDustCompleted [i] = true;
								dustParticles [i].Play ();
								dustParticles[i].gameObject.SetPosition(dust[i]);
								SettingsManager.Instance.RevealSnd();
							}
							if (dust1.Length > 0 && dust1 [i] != null) {
								dust1 [i].setAlpha (dust1 [i].getAlpha () + fadeValue);
								if (dust1Particles.Length > 0 && dust1 [i].getAlpha () >= 0.9f && !isDust1Completed [i]) {
									isDust1Completed [i] = true;
									dust1Particles [i].Play ();
									dust1Particles[i].gameObject.SetPosition(dust1[i]);
									SettingsManager.Instance.RevealSnd();
								}
							}
							scaleVal = dust.getAlpha () / dust.Length;
							scaleVal = 1.0f - scaleVal;
							if (maxFadeVal != 0f)
								scaleVal = dust [i].SetRange (scaleVal, 0f, maxFadeVal);
							bar.transform.localScale =
						new Vector3 (scaleVal, 1.0f, 1.0f);
							if(myPart!=null)
								myPart.setAlpha (scaleVal);

							ProgressEndCheck ();
						}
					}	
				}
			} else {													
				for (int i = 0; i < dust.Length; i++) {
					if (dust [i].getAlpha () < 1.0f) {
						dist = curHitObj.getDistance (dust [i]);
						if (dist < hitValue) {
							if (cleanParticle != null && !isParticleOnType)
								cleanParticle.Emit (particleEmitRate);
							EyeClose ();
							dust [i].setAlpha (dust [i].getAlpha () + fadeValue);
							if (dustParticles.Length > 0 && dust [i].getAlpha () >= 0.9f && !isDustCompleted [i]) {
								isDustCompleted [i] = true;
								dustParticles [i].Play ();
								dustParticles [i].gameObject.SetPosition (dust [i]);
								SettingsManager.Instance.RevealSnd ();
							}
							if (dust1.Length > 0 && dust1 [i] != null) {
								dust1 [i].setAlpha (dust1[i].getAlpha() - fadeValue);
								if (dust1Particles.Length > 0 && dust1[i].getAlpha() <= 0.1f && !isDust1Completed[i]) {
									isDust1Completed[i] = true;
									dust1Particles[i].Play();
									dust1Particles[i].gameObject.SetPosition(dust1[i]);
									SettingsManager.Instance.RevealSnd();
								}
							}
							scaleVal = dust.getAlpha () / dust.Length;
							if (maxFadeVal != 0f)
								scaleVal = dust [i].SetRange (scaleVal, maxFadeVal, 1f);
							bar.transform.localScale =
						new Vector3 (scaleVal, 1.0f, 1.0f);
							if(myPart!=null)
								myPart.setAlpha (1.0f-scaleVal);
							ProgressEndCheck ();
						}
					}	
				}
			}
		}
	}

	public void onDragFinger(){
		if (isCleanStart) {
			runObj.getMousePosition ();

			for (int i = 0; i < shampPastes.Length; i++) {
				if (shampPastes [i].getAlpha () > 0.0f) {
					dist = runObj.getDistance (shampPastes [i]);
					if (dist < 1.0f) {
						if (cleanParticle != null && isParticleOnType == false)
							cleanParticle.Emit (particleEmitRate);
						if (isScaleFade == false) {
							shampPastes [i].setAlpha (shampPastes [i].getAlpha () - fadeValue);
							if (bloods.Length > 0 && bloods [i] != null)
								bloods [i].setAlpha (bloods [i].getAlpha () - fadeValue);
							scaleVal = shampPastes.getAlpha () / shampPastes.Length;
							scaleVal = 1.0f - scaleVal;
						} else {
							shampPastes [i].SetScale (shampPastes [i].GetScale ().x + fadeValue);
							scaleVal = shampPastes.GetScale ().x / shampPastes.Length;
							scaleVal = shampPastes [i].SetRange (scaleVal, maxScale, 1f);
						}


						bar.transform.localScale =
						new Vector3 (scaleVal, 1.0f, 1.0f);
					}
					ProgressEndCheck ();
				}
			}
		}
	}

	public void onDragShamp(){
		curObj.getMousePosition ();
	}

	
	public void EndDrag(){
		if (isCleanStart) {
			if (cleanParticle != null)
				cleanParticle.gameObject.SetActive (false);
			if (dragSpr != null)
				curObj.SetSprite (mySpr, 100f, true);
			if (animator != null)
				animator.EnableAnimation (false);
			if (isVibrate == true)
				CancenVibrate();
			EyeOpen();
			SettingsManager.Instance.StopSounds ();

			if (dragParent != null) {
				curObj.transform.SetParent (tempParent);
				curObj.transform.SetSiblingIndex (childIndex);
			}

			curObj.transform.position = Pos;
			curObj.SetRotation (0.0f, 0.0f, startRotZ);
		}
	}



	void StartVibrate(){
		#if UNITY_IOS
		Vibration.Vibrate (20000);
		#endif
		#if UNITY_ANDROID
		Vibration.Vibrate (20000);
		#endif
	}

	void CancenVibrate(){
		#if UNITY_IOS
		Vibration.Cancel ();
		#endif
		#if UNITY_ANDROID
		Vibration.Cancel ();
		#endif
	}


	
	public void EndDragShamp(){
		dist = curObj.getDistance (endObj);
		if (dist < hitValue) {
			curObj.EnableDrag (false);
			curObj.VisibleObj (false);
			SettingsManager.Instance.DropSnd();
			StartCoroutine (AnimShamp ());
		} else {
			curObj.SetPosition (Pos);
		}
			
		SettingsManager.Instance.StopSounds ();
		curObj.transform.position = Pos;
	}

	public void EndDragFinger(){
		if (isVibrate == true)
			CancenVibrate();
		SettingsManager.Instance.StopSounds ();
	}

	public void EndDragZoom(){
		if (cleanId == 5) {
			for (int i = 0; i < dust.Length; i++) {
				dist = curObj.getDistance (dust [i]);
				if (dist < hitValue) {
					if (dust [i].activeSelf) {
						dust [i].SetActive (false);
						rewP.gameObject.SetPosition (dust [i]);
						rewP.Play ();
						SettingsManager.Instance.RevealSnd ();
						scaleVal += (1.0f / dust.Length);
						bar.transform.localScale =
							new Vector3 (scaleVal, 1.0f, 1.0f);
						loader.SetActive (true);
					}
				}
				ProgressEndCheck ();
			}
		}
	}

	
	IEnumerator AnimShamp(){
		animShamp.SetActive (true);
		animShamp.SetPosition (shampPastes [0]);

		for (int i = 0; i < shampPastes.Length; i++) {
				if (shampPastes [i].activeSelf) {
				shampPastes [i].scaleTo (maxScale, maxScale, 1.0f, 1.0f);
					yield return new WaitForSeconds (0.7f);
					if (i+1 != shampPastes.Length) {
						
					if (shampPastes [i + 1].activeSelf) {
						animShamp.moveTo(animShamp,shampPastes [i + 1], 0.7f);
						yield return new WaitForSeconds (0.7f);
					}
					}
				}
			}
		
		isCleanStart = false;
		curObj.VisibleObj (true);
		curObj.EnableDrag (false);
		animShamp.SetActive (false);
		LevelEnd ();
	}



	
	void setSounds(){
		SettingsManager.Instance.PlayParticleSnd (soundIndex);
		if (isVibrate == true)
			StartVibrate ();
	}

	void EyeClose(){
		if (eyes.Length > 0) {
			for (int i = 0; i < eyes.Length; i++) {
				if (!eyes [i].isEyeClose)
					eyes [i].CloseEye ();
			}
		}
	}

	void EyeOpen(){
		if (eyes.Length > 0) {
			for (int i = 0; i < eyes.Length; i++) {
				if (eyes [i].isEyeClose)
					eyes [i].OpenEye ();
			}
		}
	}


	void ProgressEndCheck(){
		if (isCleanStart && scaleVal >= loadingend) {
			EndDrag ();
			if (cleanId == 0)
				showerMode++;
			curStep++;
			scaleVal = 0f;
			if (!isPlusMode && maxFadeVal == 0f)
				dust.setAlpha (0f);
			if (endSpr != null) {
				curObj.SetSprite (endSpr, 100f, true);
			}
			if (dreamCtrl != null)
				dreamCtrl.ShowDream ();

			SettingsManager.Instance.RevealSnd ();
			if (rewP != null)
				rewP.Play ();

			loader.SetActive (false);
			bar.transform.localScale = new Vector3 (0.01f, 1.0f, 1.0f);	
			curObj.EnableDrag (false);
			isCleanStart = false;
			LevelEnd ();														
		}
	}

	void LevelEnd(){
		DoInvoke ();
	}

	void DoInvoke(){
		if (cleanId == 1) {
			this.cleanId = 2;
			isCleanStart = true;
			arrow.SetPositionAndVisible (shampPastes[0], true);
			shamppastParent.EnableDrag (true);
		} else {
			if (shamppastParent != null)
				shamppastParent.EnableDrag (false);
			this.gameObject.EnableDrag (false);
			if (isLastHide) {
				if (isLastMove)
					this.gameObject.transform.parent.gameObject.moveToEffect (this.gameObject.transform.parent.gameObject, startPos, iTween.EaseType.easeInBack, 1.0f, this.gameObject, "DoInvoke1");
				else {
					this.gameObject.SetActive (false);
					DoInvoke1 ();
				}
			} else
				DoInvoke1 ();
		}
	}

	void DoInvoke1(){
		OnComplete.Invoke ();
	}

	
	public void LevelFinished1()
	{
		nextBtn.SetActive (true);
		SettingsManager.Instance.LevelFinishSnd ();
		if (hAd != null)			hAd.SetActive (true);
		moreBtn.SetActive (true);
	}

}
