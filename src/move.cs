/*
 * Moves this object 0.1 units along its local forward axis every physics step. At the default 0.02
 * s step that is 5 units per second.
 */
using UnityEngine;

public class move : MonoBehaviour {

	protected Animator animator;
	private float speed;

	#region Cache
	private Transform _transform;
	#endregion
	
	// Use this for initialization
	void Start () {
		speed=0.1f;
		_transform = transform;
	}
	
	void FixedUpdate (){
		_transform.Translate(Vector3.forward*speed);
	}
}
