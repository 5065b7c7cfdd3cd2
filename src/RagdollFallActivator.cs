/*
 * On its first qualifying collision, the prop falls, plays a hit sound for its kind, and scores.
 * The first hit from anything not tagged RagdollBlock, wall2 or Untagged turns on gravity and
 * physics for every entry in objects and adds 10 to the ragdoll score once. For konder it also
 * stops the RotateProps on objects[1].
 */
using UnityEngine;

public class RagdollFallActivator : MonoBehaviour {
	
	private bool scored;
	private bool fall;

	public enum Thing{fonar, podokonnik, gorshok, konder, bak, none}
	public Thing thing;
	
	public GameObject[] objects;

	void Start()
	{
		scored = false;
		fall = false;
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(fall == false)
		{
			if(other.gameObject.tag != "RagdollBlock" && other.gameObject.tag != "wall2" && other.gameObject.tag != "Untagged")
			{
				switch(thing)
				{
					case Thing.konder : objects[1].GetComponent<RotateProps>().enabled = false;
												// The integer Random.Range excludes its upper bound,
												// so this picks one of clips 1 to 4.
												SoundPlayer.Instance.Play("conditioner_hit"+Random.Range(1, 5), 1f); break;
					case Thing.fonar : SoundPlayer.Instance.Play("glass_break"+Random.Range(1, 4), 1f); break;
					case Thing.podokonnik : SoundPlayer.Instance.Play("wood_hit"+Random.Range(1, 7), 1f); break;
					// bak and none match no case, so they play no sound.
					case Thing.gorshok : SoundPlayer.Instance.Play("wood_hit"+Random.Range(1, 7), 1f); break;
				}
				for(int i = 0; i < objects.Length; ++i)
				{
					objects[i].GetComponent<Rigidbody>().useGravity = true;
					objects[i].GetComponent<Rigidbody>().isKinematic = false;
				}
				
				if(scored == false)
				{
					GenerateRagdoll.currentScore += 10;
					BonesDamage.instance.ShowScore(10);
					scored = true;
				}	
				fall = true;
			}
		}
		else
		{
			// Once the prop has fallen, any collision plays the sound, with no tag filter.
			switch(thing)
				{
					case Thing.konder : SoundPlayer.Instance.Play("conditioner_hit"+Random.Range(1, 5), 1f); break;
					case Thing.fonar : SoundPlayer.Instance.Play("glass_break"+Random.Range(1, 4), 1f); break;
					case Thing.podokonnik : SoundPlayer.Instance.Play("wood_hit"+Random.Range(1, 7), 1f); break;
					case Thing.gorshok : SoundPlayer.Instance.Play("wood_hit"+Random.Range(1, 7), 1f);  break;
				}
		
		}
	}
}
