using UnityEngine;

/// <summary>
/// A checkpoint of the FindCheckPoints mode: the player runs through it once and it counts.
/// </summary>
public class PointForWin : MonoBehaviour {
	public static event CheckPointEvent CheckPoint = delegate { };
	public delegate void CheckPointEvent();

	ParticleSystem[] particle;
	Collider thisCollider;

	void Awake() {
        Init();
    }

    void Init() {
		particle = GetComponentsInChildren<ParticleSystem> ();
		thisCollider = GetComponent<Collider> ();
    }

	void OnTriggerEnter(Collider coll) {
		if(coll.CompareTag("Player")) {
			CollectCheckpoint();
		}
	}

	/// <summary>
	/// Also called by the cheat panel. The component is destroyed, so a collected point is never
	/// counted again.
	/// </summary>
	public void CollectCheckpoint() {
		for(int i = 0; i < particle.Length; i++) {
			particle[i].Stop();
		}
		thisCollider.enabled = false;
		DestroyObject(this);
		CheckPoint ();
	}
}
