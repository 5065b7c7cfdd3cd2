using UnityEngine;

public class low : MonoBehaviour {

	private GameObject loww;

	// Use this for initialization
	void Start () {
		loww = GameObject.Find("c_low");
	}
	
	/// <summary>
	/// Any collider staying in this trigger hides the object named c_low.
	/// </summary>
	void OnTriggerStay(Collider other) {
			loww.SetActive(false);
	}
	
	void LowOn()
	{
	}
}
