/*
 * Acts as a one-shot checkpoint. When an object tagged Player enters the trigger, it stops every
 * child particle system, disables its collider, removes this component and raises the static
 * CheckPoint event with no arguments.
 */
using UnityEngine;

public class PointForWin_ModeCheckpointsForCombo : MonoBehaviour {
	public static event CheckPointEvent CheckPoint = delegate { };
	public delegate void CheckPointEvent();

	ParticleSystem[] particle;
	Collider thisCollider;

	void Awake() {
        Init();
    }

    void OnEnable() {}

    void OnDisable() {}

    void Init() {
		particle = GetComponentsInChildren<ParticleSystem> ();
		thisCollider = GetComponent<Collider> ();
    }

	void OnTriggerEnter(Collider coll) {
		if(coll.CompareTag("Player")) {
			for(int i = 0; i < particle.Length; i++) {
				particle[i].Stop();
			}
			thisCollider.enabled = false;
			DestroyObject(this);
			CheckPoint ();
		}
	}
}
