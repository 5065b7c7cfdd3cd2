/*
 * A prop becomes a trigger after it is hit by the player or by an object tagged fall. Bodies that
 * then stay inside it are pushed along its forward axis with an impulse of size force.
 */
using UnityEngine;

public class PropsForce : MonoBehaviour
{
	public int force = 2000;

	bool activated;
	
	BoxCollider box;
	
	void Start ()
	{
		activated = false;
		box = gameObject.GetComponent<BoxCollider>();
	}

	void FixedUpdate()
	{
		// In Story mode, the prop turns solid again once the hero's z drops below the parent's z.
		if(GAME_CONTROLLER.GameMode == "Story" && activated) {
			if(GAME_CONTROLLER.HeroTransform.position.z < transform.parent.position.z) {
				box.isTrigger = false;
				activated = false;
			}
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "fall")
		{
			box.isTrigger = true;
			activated = true;
		}

		if(other.gameObject.tag == "Player")
		{
			box.isTrigger = true;
			activated = true;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if(GAME_CONTROLLER.GameMode == "Ragdoll")
		{
			// This runs every physics step while a body overlaps, so the impulses add up over
			// time.
			other.GetComponent<Rigidbody>().AddForce(transform.forward*force, ForceMode.Impulse);
		}
		
		// In Story mode, pushes happen only after death, and never to EnemyHips.
		if(GAME_CONTROLLER.GameMode == "Story")
		if(CollideControl.death == true && other.gameObject.tag != "EnemyHips")
		{
			other.GetComponent<Rigidbody>().AddForce(transform.forward*force, ForceMode.Impulse);
		}
	}
}
