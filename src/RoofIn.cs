/*
 * When an object tagged fall enters, it sets the shared animator's roof flag and
 * NewBehaviourScript.roofJump. If the tutorial key equals 1, it also asks for the jump hint.
 */
using UnityEngine;

public class RoofIn : MonoBehaviour {

	private Animator animator;
	// Use this for initialization
	void Start () {
		animator = NewBehaviourScript.animator;
	}
	
	void OnTriggerEnter (Collider other) {
		if(other.gameObject.tag == "fall")
		{
			animator.SetBool("roof", true);
			NewBehaviourScript.roofJump = true;
			if(PlayerPrefs.GetInt("tutorial") == 1)
			{
				GAME_CONTROLLER.helpJump = true;
			}
		}
		
	}
}
