/*
 * Switches this object off and on in a one-second cycle, and wait shifts which comes first.
 */
using UnityEngine;

public class light : MonoBehaviour {

	public bool wait;
	private float t;
	
	// Use this for initialization
	void Start () {
		t = 1f;
			if(wait)
			{
			// With wait, Off first fires at 0.5 s and On at 1 s. Without it the order is reversed.
			InvokeRepeating("Off",t/2,t);
			InvokeRepeating("On",t,t);
			}
			else
			{
			InvokeRepeating("Off",t,t);
			InvokeRepeating("On",t/2,t);
			}
	}
	
	void On()
	{
		gameObject.SetActive(true);
	}
	void Off()
	{
		gameObject.SetActive(false);
	}
}
