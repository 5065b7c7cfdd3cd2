/*
 * Keeps a looping background AudioSource at the user's sound volume scaled by coefficient, using
 * the AudioSource on the same object when none is assigned, and updating it whenever UserSettings
 * raises SoundVolumeChanged until destruction.
 */
using UnityEngine;

public class ControllerBackgroundSound : MonoBehaviour {

    public AudioSource backgroundSounds;
    /// <summary>
    /// Multiplier on the user volume; e.g. volume 0.8 with coefficient 0.5 plays at 0.4.
    /// </summary>
    public float coefficient;

    void Awake() {
        if (!backgroundSounds) {
            backgroundSounds = this.GetComponent<AudioSource>();
        }
        VolumeSoundBackGround();
        StartSettings();
        Subscribe();
    }

    private void StartSettings() {
        backgroundSounds.playOnAwake = true;
        backgroundSounds.loop = true;
        backgroundSounds.volume = UserSettings.SoundVolume * coefficient;
    }

    void OnDestroy() {
        UnSubscribe();
    }

    void OnEnable() {
    }

    void OnDisable() {
    }

    private void Subscribe() {
        UserSettings.SoundVolumeChanged += VolumeSoundBackGround;
    }

    private void UnSubscribe() {
        UserSettings.SoundVolumeChanged -= VolumeSoundBackGround;
    }

    private void VolumeSoundBackGround() {
        backgroundSounds.volume = UserSettings.SoundVolume * coefficient;
    }
}
