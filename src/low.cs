/*
 * Hides the scene object named c_low while anything stays inside this object's trigger.
 */
using UnityEngine;

public class low : MonoBehaviour {

	private GameObject lowObject;

	// Use this for initialization
	void Start () {
		lowObject = GameObject.Find("c_low");
	}
	
	void OnTriggerStay(Collider other) {
			lowObject.SetActive(false);
	}
	
	void LowOn()
	{
	}
}
