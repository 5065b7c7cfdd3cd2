/*
 * At Start it caches this transform, the rig's transform, and a level two units above
 * NewBehaviourScript.level. FixedUpdate does nothing with these values.
 */
using UnityEngine;

public class ProjectorRotate : MonoBehaviour {

	Transform _transform;
	public GameObject rig;
	Transform rigTrans;
	
	float level;
	Vector3 tempV;
	// Use this for initialization
	void Start () {
		_transform = transform;
		rigTrans = rig.transform;
		level = NewBehaviourScript.level + 2f;
	}
	
	void FixedUpdate () {

	}
} 
