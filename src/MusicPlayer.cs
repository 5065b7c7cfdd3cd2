using UnityEngine;

/// <summary>
/// Background music through the AudioSource on a child object. Volume is this player's own level
/// (lowered to 0 while an ad plays); the source plays at UserSettings.MusicVolume * Volume while
/// music is enabled and is silent otherwise.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
	public static MusicPlayer Instance;

	public float Volume = 0.3f;

	AudioSource source;

	void Awake()
	{
		Instance = this;
		source = GetComponentInChildren<AudioSource>();
	}

	void Update()
	{
		if (source != null)
			source.volume = UserSettings.MusicEnabled ? UserSettings.MusicVolume * Volume : 0f;
	}
}
