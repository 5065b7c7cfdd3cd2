using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the named sound effects of the game from its list of clips, at the user's sound volume,
/// while sound is enabled.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
	public static SoundPlayer Instance;

	public List<AudioClip> clips = new List<AudioClip>();

	AudioSource source;

	void Awake()
	{
		Instance = this;
		source = GetComponent<AudioSource>();
	}

	public void Play(string clipName)
	{
		Play(clipName, 1f);
	}

	public void Play(string clipName, float volume)
	{
		if (!UserSettings.SoundEnabled)
			return;
		AudioClip clip = clips.Find(c => c != null && c.name == clipName);
		if (clip != null)
			source.PlayOneShot(clip, volume * UserSettings.SoundVolume);
	}

	public void PlayClick()
	{
		Play("click");
	}

	public void PlayFail()
	{
		Play("menu_buy_fail");
	}
}
