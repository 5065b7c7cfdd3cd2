/*
 * Keeps a settings panel's controls in step with stored preferences. On each enable it fills the
 * version label, the restore button, the volume sprites and sliders, and the hint switch, then
 * listens to UserSettings music and sound events until disabled. UI callbacks write choices back:
 * "Control" holds 0 for swipe or 1 for buttons, "Line" holds the hint state, and each volume
 * slider is reconciled with its on/off flag so that a slider at zero means disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    [Header("Settings Buttons")]
    public Image ButtonSettingsSwipe;
    public Image ButtonSettingsButtons;
    public Transform ButtonRestore;

    public Text HintOff;
    public Text HintOn;
    public Slider SliderHint;

    public delegate void ChangeSettingsEvent(bool state);
    /// <summary>
    /// Initialised to an empty lambda so HintChanged can be raised with no subscribers without a
    /// null reference.
    /// </summary>
    public static event ChangeSettingsEvent HintChanged = (a) => { };

    [Header("Music/Sound Buttons")]
    public Image soundButtonCanvas;
    public Sprite soundOn;
    public Sprite soundOff;
    public Image musicButtonCanvas;
    public Sprite musicOn;
    public Sprite musicOff;
    public Slider MusicSlider;
    public Slider SoundSlider;

    [Header("Colors for Control")]
    public Color activeControlColor;
    private Color inactiveControlColor = Color.white; //white
    private Color inactiveControlColorBlack = Color.black; //black

    [Header("Balancer Version")]
    public Text version;

    /// <summary>
    /// The volume to restore when a channel is switched back on. Music and sound share this one
    /// field, so whichever was muted last sets what either one restores.
    /// </summary>
    private float prevValue = 0.5f;

    private void OnEnable()
    {
        // Refreshes every control from stored values each time the panel is shown, so changes made
        // while it was hidden are picked up.
        StartPreferences();
        Subscribe();
    }

    private void OnDisable()
    {
        // Matches the subscribe in OnEnable so that a hidden panel is not called by the static
        // UserSettings events.
        UnSubscribe();
    }

    private void Subscribe()
    {
        UserSettings.MusicChanged += HandleMusicChanged;
        UserSettings.SoundChanged += HandleSoundChanged;
    }

    private void UnSubscribe()
    {
        UserSettings.MusicChanged -= HandleMusicChanged;
        UserSettings.SoundChanged -= HandleSoundChanged;
    }

    private void StartPreferences()
    {
        BalancerVersion();

        CheckRestoreButton();

        CheckSoundButton();

        CheckHint();
    }

    private void BalancerVersion()
    {
        // Shows "v " plus the config version when CustomeBalance has an instance, otherwise "not
        // loaded".
        if (CustomeBalance.instance)
        {
            version.text = "v " + CustomeBalance.ConfigVersion;
        }
        else
        {
            version.text = "not loaded";
        }
    }

    private void CheckRestoreButton()
    {
        // The restore button is shown only when an NMenu instance exists.
        if (NMenu.Instance)
        {
            ButtonRestore.gameObject.SetActive(true);
        }
        else
        {
            ButtonRestore.gameObject.SetActive(false);
        }
    }

    #region Swipe/Buttons
    public void ChooseSwipeRect()
    {
        // The tween and the analytics event fire only when the mode actually changes to swipe.
        // Storing 0, the click and applying the mode run on every press.
        if (PlayerPrefsHelper.GetInt("Control") != 0)
        {
            var Tween = ButtonSettingsSwipe.GetComponent<TweenScale>();
            Tween.ResetToBeginning();
            Tween.enabled = true;
            CustomeAnality.settings_change("Controls", "Swipe");
        }

        PlayerPrefsHelper.SetInt("Control", 0);
        PlayClick();
        ChangeGameControlSettings();
    }

    void ChangeGameControlSettings()
    {
        // Applies the stored mode to the running game if its instance exists: "Control" 0 clears
        // ButtonMode, and any other value sets it.
        if (NewBehaviourScript.instance)
        {
            if (PlayerPrefsHelper.GetInt("Control") == 0)
            {
                NewBehaviourScript.instance.ButtonMode = false;
            }
            else
            {
                NewBehaviourScript.instance.ButtonMode = true;
            }
        }
    }

    public void ChooseButtonsRect()
    {
        // Same as ChooseSwipeRect with value 1: the animation and analytics run only on a real
        // change.
        if (PlayerPrefsHelper.GetInt("Control") != 1)
        {
            var Tween = ButtonSettingsButtons.GetComponent<TweenScale>();
            Tween.ResetToBeginning();
            Tween.enabled = true;

            CustomeAnality.settings_change("Controls", "Buttons");
        }

        PlayerPrefsHelper.SetInt("Control", 1);
        PlayClick();
        ChangeGameControlSettings();


    }
    #endregion

    #region Hint
    private void CheckHint()
    {
        // Stored 0 highlights the Off label and raises HintChanged(false). Any other value
        // highlights On and raises true.
        SliderHint.value = PlayerPrefsHelper.GetInt("Line");
        if (PlayerPrefsHelper.GetInt("Line") == 0)
        {
            HintOff.color = activeControlColor;
            HintOn.color = inactiveControlColor;
            HintChanged(false);
        }
        else
        {
            HintOff.color = inactiveControlColor;
            HintOn.color = activeControlColor;
            HintChanged(true);
        }
        
    }

    public void HintSwitcher()
    {
        // Toggles 0 to 1 and 1 to 0.
        PlayerPrefsHelper.SetInt("Line", 1 - PlayerPrefsHelper.GetInt("Line"));
        CheckHint();
    }

    public void HintSlider()
    {
        // The cast truncates, so a slider at 0.9 stores 0.
        PlayerPrefsHelper.SetInt("Line", (int)SliderHint.value);
        CheckHint();
    }
    #endregion

    #region Settings
    private void CheckSoundButton()
    {
        // A disabled channel shows the off sprite and a slider at 0 whatever its stored volume is.
        if (UserSettings.SoundEnabled)
        {
            soundButtonCanvas.sprite = soundOn;
            SoundSlider.value = UserSettings.SoundVolume;
        }
        else
        {
            soundButtonCanvas.sprite = soundOff;
            SoundSlider.value = 0;
        }

        if (UserSettings.MusicEnabled)
        {
            musicButtonCanvas.sprite = musicOn;
            MusicSlider.value = UserSettings.MusicVolume;
        }
        else
        {
            musicButtonCanvas.sprite = musicOff;
            MusicSlider.value = 0;
        }
    }

    public void SoundHandleDown()
    {
        CustomeAnality.settings_change("Sound", SoundSlider.value.ToString());
    }

    public void MusicHandleDown()
    {
        CustomeAnality.settings_change("Music", MusicSlider.value.ToString());
    }

    public void SwitchSoundButtonCanvas()
    {
        // Analytics reads the slider after the redraw, so it reports the new position, which is 0
        // when the channel is turned off.
        UserSettings.SetSoundEnabled(!UserSettings.SoundEnabled);
        CheckSoundButton();
        CustomeAnality.settings_change("Sound", SoundSlider.value.ToString());
    }

    public void SwitchMusicButtonCanvas()
    {
        UserSettings.SetMusicEnabled(!UserSettings.MusicEnabled);
        CheckSoundButton();
        CustomeAnality.settings_change("Music", MusicSlider.value.ToString());
    }

    public void OnMusicValueChange()
    {
        // Stores the volume first, then reconciles the flag. Dragging to 0 while enabled disables
        // music, and raising it above 0 while disabled enables it. Analytics is sent only from the
        // disabled branch.
        UserSettings.SetMusicVolume(MusicSlider.value);
        if (UserSettings.MusicEnabled)
        {
            if (MusicSlider.value == 0)
            {
                UserSettings.SetMusicEnabled(false);
            }
        }
        else
        {
            if (MusicSlider.value > 0)
            {
                UserSettings.SetMusicEnabled(true);
            }
            CustomeAnality.settings_change("Music", MusicSlider.value.ToString());
        }
        CheckSoundButton();
    }

    public void OnSoundValueChange()
    {
        // Same reconciliation as music, with no analytics call.
        UserSettings.SetSoundVolume(SoundSlider.value);
        if (UserSettings.SoundEnabled)
        {
            if (SoundSlider.value == 0)
            {
                UserSettings.SetSoundEnabled(false);
            }
        }
        else
        {
            if (SoundSlider.value > 0)
            {
                UserSettings.SetSoundEnabled(true);
            }
        }
        CheckSoundButton();
    }

    /// <summary>
    /// Runs on UserSettings.MusicChanged. For example, turning music off with the slider at 0.7
    /// saves 0.7 and sets the volume and slider to 0. Turning it on with the slider at 0 puts both
    /// back to 0.7.
    /// </summary>
    private void HandleMusicChanged()
    {
        if (UserSettings.MusicEnabled)
        {
            if (MusicSlider.value == 0)
            {
                UserSettings.SetMusicVolume(prevValue);
                MusicSlider.value = UserSettings.MusicVolume;
                CustomeAnality.settings_change("Music", MusicSlider.value.ToString());
            }
        }
        else
        {
            if(MusicSlider.value >0)
            {
                prevValue = MusicSlider.value;
                UserSettings.SetMusicVolume(0);
                MusicSlider.value = UserSettings.MusicVolume;
                CustomeAnality.settings_change("Music", MusicSlider.value.ToString());
            }
        }
    }

    private void HandleSoundChanged()
    {
        if (UserSettings.SoundEnabled)
        {
            if (SoundSlider.value == 0)
            {
                UserSettings.SetSoundVolume(prevValue);
                SoundSlider.value = UserSettings.SoundVolume;
                CustomeAnality.settings_change("Sound", SoundSlider.value.ToString());
            }
        }
        else
        {
            if (SoundSlider.value > 0)
            {
                prevValue = SoundSlider.value;
                UserSettings.SetSoundVolume(0);
                SoundSlider.value = UserSettings.SoundVolume;
                CustomeAnality.settings_change("Sound", SoundSlider.value.ToString());
            }
        }
    }
    #endregion

    public void CloseSettings()
    {
        // Deactivating the object triggers OnDisable, which unsubscribes the handlers.
        this.gameObject.SetActive(false);
        PlayClick();
    }

    private void PlayClick()
    {
        // The click is skipped when no SoundPlayer instance exists.
        if (SoundPlayer.Instance)
        {
            SoundPlayer.Instance.PlayClick();
        }
    }
}
