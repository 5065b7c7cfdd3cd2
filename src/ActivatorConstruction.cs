/*
 * Triggers a construction block once the hero comes within onDist ahead of it: the block's sound
 * and animation start, and two sets of enemies swap visibility. The block's z position is cached
 * on enable. Every physics step measures how far ahead of the hero the block is, and that distance
 * also scales the sound volume as the hero approaches.
 */
using UnityEngine;

public class ActivatorConstruction :MonoBehaviour{
	private AudioSource sound;
	private Animation anima;
	private Transform hero;
	private float soundDist;
	private float distanceAhead;

    public float onDist;
    private bool activated;
    public Transform[] enemyActivatedBefore;
    public Transform[] enemyActivatedAfter;

    void Start()
    {
        // Unity also calls OnEnable before Start. Both calls reset the enemy sets to their
        // pre-activation state.
        OnEnable();
        activated = false;
        soundDist = 20.0f;
        // On levels below 6 the trigger distance is widened, by 18 for Stroika_Block_5 objects and
        // by 8 for others, so an inspector value of 10 becomes 28 or 18.
        if (GAME_CONTROLLER.Level < 6)
        {
            if (gameObject.name.Contains("Stroika_Block_5"))
            {
                onDist += 18.0f;
            }
            else
            {
                onDist += 8.0f;
            }
        }


        hero = GAME_CONTROLLER.HeroTransform;

        if (gameObject.GetComponent<AudioSource>() != null)
        {
            sound = gameObject.GetComponent<AudioSource>();
        }

        if (gameObject.GetComponent<Animation>() != null)
        {
            anima = gameObject.GetComponent<Animation>();
            anima.wrapMode = WrapMode.ClampForever;
        }
        foreach (Transform t in enemyActivatedBefore)
        {
            t.gameObject.SetActive(true);
        }
        foreach (Transform t in enemyActivatedAfter)
        {
            t.gameObject.SetActive(false);
        }
    }

	[ContextMenu("Restore_Block_Animation")]
	public void RestoreBlockAnimation()
	{
		if (anima != null)
		{
			// Rewinds the default clip's state to its start. anima stays null when the object has
			// no Animation component.
			anima[anima.clip.name].time = 0.0f;
		}
	}
    private void OnEnable()
    {
        // The position is cached once per enable, so moving the block afterwards does not change
        // where it triggers.
        _transformPositionZ = transform.position.z;
        foreach (Transform t in enemyActivatedBefore)
        {
            t.gameObject.SetActive(true);
        }
        foreach (Transform t in enemyActivatedAfter)
        {
            t.gameObject.SetActive(false);
        }
    }
	void FixedUpdate()
	{
        distanceAhead = _transformPositionZ - hero.position.z;
        if (!activated)
		{
            // Activation needs the block ahead of the hero (positive distance), inside onDist, and
            // an AudioSource on the block; a block without an AudioSource never activates.
            if (distanceAhead > 0 && sound != null && distanceAhead < onDist) 
			{
                activated = true;
				sound.enabled = true;
                if (anima != null)
                {
                    anima.enabled = true;
					anima.Play();
                }
                for (int i =0; i < enemyActivatedBefore.Length;i++)
                {
                    enemyActivatedBefore[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < enemyActivatedAfter.Length; i++)
                {
                    enemyActivatedAfter[i].gameObject.SetActive(true);
                }
			}
		}

        if (sound != null && sound.isActiveAndEnabled)
        {
            if (distanceAhead > 0)
            {
                // Volume is ((1.2*onDist - distance)/onDist)*1.6, scaled by the user setting and
                // by 1.8, so it grows as the hero closes in. With onDist 10 and distance 5 the
                // factor is 0.7*1.6*1.8 = 2.016 times the setting. Once the hero passes the block,
                // the volume stops updating.
                sound.volume = ((onDist * 1.2f - distanceAhead) / onDist * 1.6f) * UserSettings.SoundVolume * 1.8f;
            }
        }
    }
    float _transformPositionZ;
    private AnimationState animaState;
}
