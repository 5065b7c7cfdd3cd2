/*
 * Any collider entering clears roofJump. If roofSpeed is below 1.2, it raises roofSpeed to 1.2 and
 * sets the time scale back to 1.
 */
using UnityEngine;

public class RoofOut : MonoBehaviour {

	protected Animator animator;
	// Use this for initialization
	void Start () {
		animator = NewBehaviourScript.animator;
	}
	
	void OnTriggerEnter (Collider other) {
	
		NewBehaviourScript.roofJump = false;

		if(animator.GetFloat("roofSpeed") < 1.2f)
		{
			Time.timeScale = 1f;
			animator.SetFloat("roofSpeed", 1.2f);
		}
	}
}
