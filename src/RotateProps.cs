/*
 * Spins the object about its own position, around its forward axis, or around its right axis when
 * otherAxis is set, at force degrees per second.
 */
using UnityEngine;

public class RotateProps : MonoBehaviour {
	
	public int force = 400;
	public bool otherAxis = false;
	
	Transform _transform;
	
	// Use this for initialization
	void Start () {
		_transform = transform;
	}
	
	void FixedUpdate () {
		if(!otherAxis)
		{
			// Inside FixedUpdate, deltaTime is the fixed step. So at a 0.02 s step, the default
			// force of 400 turns the object 8 degrees per step.
			_transform.RotateAround (_transform.position, _transform.forward, Time.deltaTime*force);
		}
		else
		{
			_transform.RotateAround (_transform.position, _transform.right, Time.deltaTime*force);
		}
	}
}
