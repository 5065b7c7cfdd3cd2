/*
 * A trigger volume that, when an object tagged Player enters or leaves, broadcasts its own
 * transform and the player's facing on entry, and the player's facing on exit, to static
 * listeners.
 */
using UnityEngine;

public class CheckingPoint : MonoBehaviour
{
	public delegate void CheckPointEvent(Transform checkPointTransform, Vector3 checkRotate);
	public static event CheckPointEvent NewCheckPoint = delegate { };

	public delegate void CheckRotateEvent(Vector3 checkRotate);
	public static event CheckRotateEvent NewCheckRotateOnExit = delegate { };

	void OnTriggerEnter(Collider coll)
	{
		if (coll.CompareTag("Player"))
		{
			NewCheckPoint(transform, coll.transform.forward);
		}
	}

	void OnTriggerExit(Collider coll)
	{
		if (coll.CompareTag("Player"))
		{
			NewCheckRotateOnExit(coll.transform.forward);
		}
	}
}
