/*
 * Shows a checkpoint as active (blue) or inactive (red) by comparing the combo factor with a saved
 * threshold. Init picks the starting colour from that threshold. While the object is enabled, each
 * BonusControllerFR.factorCheck call runs NewCoefficient, which switches the colour. When the
 * Player enters in the Normal state, the checkpoint raises CheckPoint with its current flag. Only
 * an active checkpoint plays its text tween, stops the blue point's particles and removes itself.
 */
using UnityEngine;

public class PointForWin_ModeCombo : MonoBehaviour {
	public static event CheckPointEvent CheckPoint = delegate { };
	public delegate void CheckPointEvent(bool _isActive);

	public GameObject redPoint;
  	public GameObject bluePoint;
    bool isActive;

	ParticleSystem[] particle;
	Collider thisCollider;
	TweenScale textTweenScale;

	void Awake() {
		thisCollider = GetComponent<Collider> ();
	}

	void Start() {
        Init();
    }

    void OnEnable() {
        Subscribe();
    }

    void OnDisable() {
		UnSubscribe();
    }

	void Subscribe() { BonusControllerFR.factorCheck += NewCoefficient; }
	
	void UnSubscribe() { BonusControllerFR.factorCheck -= NewCoefficient; }

    void Init() {
		textTweenScale = GetComponentInChildren<TweenScale> ();

		isActive = false;
		// If the threshold is 0 or unset, the checkpoint starts active. Any positive threshold
		// starts it red until a factor reaches that threshold.
		if( PlayerPrefsHelper.GetInt("FR_ScoresMode_ComboToActiveCheckpoint", 0) > 0 ) {
			ActiveRed();
		}
		else {
			ActiveBlue();
			isActive = true;
		}
		// The true argument includes inactive children, so the particles are found even while
		// bluePoint starts hidden.
		particle = bluePoint.GetComponentsInChildren<ParticleSystem> (true);

    }

	void OnTriggerEnter(Collider coll) {
		if(coll.CompareTag("Player") && GlobalControllerFR.Instance.State == GlobalControllerFR.GlobalControllerFRState.Normal) {
			if(isActive) {
			for(int i = 0; i < particle.Length; i++) {
				particle[i].Stop();
			}
			textTweenScale.enabled = true;
			thisCollider.enabled = false;
			DestroyObject(this);
			}
			// This fires for inactive checkpoints too, so listeners also learn when the player
			// passes a red point.
			CheckPoint (isActive);
		}
	}

	void NewCoefficient(float _nowBonus) {
		// Example: with a threshold of 3, a factor of 2.5 turns the point red, while a factor of 3
		// turns it blue.
		if(_nowBonus < PlayerPrefsHelper.GetInt("FR_ScoresMode_ComboToActiveCheckpoint", 0)) {
			isActive = false;
			ActiveRed();
		}
		else {
		    thisCollider.enabled = false;
      		thisCollider.enabled = true;
			isActive = true;
			ActiveBlue();
		}
	}

  void ActiveRed() {
    redPoint.SetActive(true);
    bluePoint.SetActive(false);
  }

  void ActiveBlue() {
    redPoint.SetActive(false);
    bluePoint.SetActive(true);
  }
}
