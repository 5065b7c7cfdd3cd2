using UnityEngine;

public class Tap : MonoBehaviour {

	public GameObject tap;
	// Use this for initialization
	void Awake () {

		// In Ragdoll mode the whole object is hidden; otherwise the hint shows while the "Tap"
		// pref is 0.
		if(GAME_CONTROLLER.GameMode != "Ragdoll")
		{
			if(PlayerPrefs.GetInt("Tap") == 0){
				tap.SetActive (true);
			}else{
				tap.SetActive (false);
			}
		}else{
			gameObject.SetActive(false);
		}

	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame, so the hint hides as soon as the pref changes.
		if(PlayerPrefs.GetInt("Tap") == 0){
			tap.SetActive (true);
		}else{
			tap.SetActive (false);
		}
	}
}
