using UnityEngine;

/// <summary>
/// Sound and music settings, kept in PlayerPrefs across launches. SoundChanged and MusicChanged
/// are raised when a channel is switched on or off, SoundVolumeChanged when the sound volume moves.
/// </summary>
public static class UserSettings
{
	public delegate void SettingsEvent();
	public static event SettingsEvent SoundChanged = delegate { };
	public static event SettingsEvent MusicChanged = delegate { };
	public static event SettingsEvent SoundVolumeChanged = delegate { };

	public static bool SoundEnabled
	{
		get { return PlayerPrefsHelper.GetInt("SoundEnabled", 1) == 1; }
	}

	public static bool MusicEnabled
	{
		get { return PlayerPrefsHelper.GetInt("MusicEnabled", 1) == 1; }
	}

	public static float SoundVolume
	{
		get { return PlayerPrefsHelper.GetFloat("SoundVolume", 1f); }
	}

	public static float MusicVolume
	{
		get { return PlayerPrefsHelper.GetFloat("MusicVolume", 1f); }
	}

	public static void SetSoundEnabled(bool enabled)
	{
		if (enabled == SoundEnabled)
			return;
		PlayerPrefsHelper.SetBool("SoundEnabled", enabled);
		PlayerPrefs.Save();
		SoundChanged();
	}

	public static void SetMusicEnabled(bool enabled)
	{
		if (enabled == MusicEnabled)
			return;
		PlayerPrefsHelper.SetBool("MusicEnabled", enabled);
		PlayerPrefs.Save();
		MusicChanged();
	}

	public static void SetSoundVolume(float volume)
	{
		if (volume == SoundVolume)
			return;
		PlayerPrefsHelper.SetFloat("SoundVolume", volume);
		PlayerPrefs.Save();
		SoundVolumeChanged();
	}

	public static void SetMusicVolume(float volume)
	{
		PlayerPrefsHelper.SetFloat("MusicVolume", volume);
		PlayerPrefs.Save();
	}
}
