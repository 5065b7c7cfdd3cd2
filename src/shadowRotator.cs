/*
 * In game type 1 only, mirrors this object's local Y rotation on start, so 30 degrees becomes -30,
 * and stores the hero's Rigidbody with useRotating set.
 */
using UnityEngine;

public class shadowRotator : MonoBehaviour {
	private bool useRotating;						// flag for rotating
	private Rigidbody body; 
	
	void Start()
	{
		if (GAME_CONTROLLER.GameType == 1)
		{
			body = GAME_CONTROLLER.HeroTransform.GetComponent<Rigidbody>();				// get hero rigidbody
			useRotating = true;	

			Vector3 tempEuler = transform.localRotation.eulerAngles;
			tempEuler.y *= -1;
			transform.localRotation = Quaternion.Euler(tempEuler);
		}
	}
}
