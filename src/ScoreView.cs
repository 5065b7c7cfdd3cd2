using UnityEngine;

public class ScoreView : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// A missing Distance key shows 0.
		gameObject.GetComponent<UILabel>().text = Localizator.GetString("Best")+" "+Localizator.GetString("Distance")+": \n"+PlayerPrefs.GetInt("Distance")+" m";
		}
	
	// Update is called once per frame
	void Update () {
		
	}
}
