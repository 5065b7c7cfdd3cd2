/*
 * Drives the settings panel: sound and music toggles and sliders, a graphics-quality slider,
 * control scheme and handedness choices, and a hidden tap counter. Each time the panel is enabled,
 * StartPreferences copies current values from UserSettings and stored preferences into the
 * widgets. The UserSettings change events stay subscribed until the panel is disabled. Button and
 * slider handlers write back to UserSettings or PlayerPrefs, report to analytics, and raise the
 * static events here so other objects can react to graphics, control and close changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanelFR : MonoBehaviour
{
    public static SettingsPanelFR Instance;

    [Header("Panels")]
    public GameObject SoundPanel;
    public GameObject GraphycsPanel;
    public GameObject ControlPanel;
    
    [Header("Settings Buttons")]
    public Transform ButtonRestore;

    [Header("Music/Sound Buttons")]
    public Image soundButtonCanvas;
    public Sprite soundOn;
    public Sprite soundOff;
    public Image musicButtonCanvas;
    public Sprite musicOn;
    public Sprite musicOff;
    public Slider MusicSlider;
    public Slider SoundSlider;
    /// <summary>
    /// Volume to restore when audio is switched back on from zero. The music and sound handlers
    /// share this one value.
    /// </summary>
    float prevValue = 0.5f;

    [Header("Graphics Settings")]
    public Slider graphicsSlider;

    [Header("Balancer Version")]
    public Text version;

    [Header("Spiner")]
    public GameObject spiner;
    /// <summary>
    /// The last integer slider value seen, so GraphicsChange reacts only when the whole step
    /// changes.
    /// </summary>
    int oldGraphicsValue;

    [Header("Control")]
    public GameObject markChangeLeftRight;
    public GameObject[] buttonControl;
    Color colorActiveButton = new Color32(255,255,255,255);
    Color colorNotActiveButton = new Color32(120, 120, 120, 255);

    [Header("Background")]
    public GameObject background;

    [Header("Temp params")]
    int fpsTapCount;
    public GameObject ObjectFPS;

    [Header("Cheat Button")]
    public GameObject cheatButton;

    void OnEnable()
    {
        StartPreferences();
        Subscribe();
        // Taken after MoveSliderGraphics has positioned the slider, so it matches the stored
        // quality.
        oldGraphicsValue = (int)graphicsSlider.value;
    }
    void OnDisable()
    {
        UnSubscribe();
    }

    void Subscribe()
    {
        UserSettings.MusicChanged += HandleMusicChanged;
        UserSettings.SoundChanged += HandleSoundChanged;
    }
    void UnSubscribe()
    {
        UserSettings.MusicChanged -= HandleMusicChanged;
        UserSettings.SoundChanged -= HandleSoundChanged;
    }
    void Awake()
    {
        // The last panel to wake becomes Instance. The background is turned on only when a menu
        // instance exists.
        Instance = this;
        if (NMenu.Instance != null && background != null)
        {
            background.SetActive(true);
        }
    }

    void StartPreferences()
    {
        BalancerVersion();
        CheckRestoreButton();
        CheckSoundButton();
        ShiftkLeftRightMark();
        MoveSliderGraphics();
        ActiveButtonControl(PlayerPrefsHelper.GetInt("ControlOption"));
    }
    /// <summary>
    /// Greys every control button, then gives full colour to the one at index i. i must be a valid
    /// index into buttonControl.
    /// </summary>
    void ActiveButtonControl(int i)
    {
        for (int m = 0; m < buttonControl.Length; m++)
        {
            buttonControl[m].GetComponent<Image>().color = colorNotActiveButton;
        }
        buttonControl[i].GetComponent<Image>().color = colorActiveButton;
    }
    /// <summary>
    /// Only shows and restarts the spinner. _GraphicsChange applies the quality and hides the
    /// spinner again.
    /// </summary>
    public void GraphicsChange()
    {
        if (oldGraphicsValue != (int)graphicsSlider.value)
        {
            oldGraphicsValue = (int)graphicsSlider.value;
            spiner.SetActive(true);
            spiner.GetComponent<TweenRotation>().enabled = true;
            spiner.GetComponent<TweenRotation>().ResetToBeginning();
        }
    }
    /// <summary>
    /// Slider and stored quality run in opposite directions: slider 0 stores 3, 1 stores 2, 2
    /// stores 1 and 3 stores 0. The same value goes to GraphicsSettingsChanged. Any other slider
    /// value changes nothing, but the spinner is still hidden.
    /// </summary>
    public void _GraphicsChange()
    {
        if ((int)graphicsSlider.value == 0)
        {
            GraphicsSettingsChanged(3);
            PlayerPrefs.SetInt("SettingsSelectedGraphics", 3);
        }
        else if ((int)graphicsSlider.value == 1)
        {
            GraphicsSettingsChanged(2);
            PlayerPrefs.SetInt("SettingsSelectedGraphics", 2);
        }
        else if ((int)graphicsSlider.value == 2)
        {
            GraphicsSettingsChanged(1);
            PlayerPrefs.SetInt("SettingsSelectedGraphics", 1);
        }
        else if ((int)graphicsSlider.value == 3)
        {
            GraphicsSettingsChanged(0);
            PlayerPrefs.SetInt("SettingsSelectedGraphics", 0);
        }
        spiner.SetActive(false);
    }
    void BalancerVersion()
    {
        if (CustomeBalance.instance)
        {
            version.text = "" + CustomeBalance.ConfigVersion;
        }
        else
        {
            version.text = "not loaded";
        }
    }

    void CheckRestoreButton()
    {
        if (NMenu.Instance)
        {
            ButtonRestore.gameObject.SetActive(true);
        }
        else
        {
            ButtonRestore.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A disabled channel shows its off sprite and a slider at 0, whatever the saved volume is.
    /// </summary>
    void CheckSoundButton()
    {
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

    /// <summary>
    /// Reports the current slider value when the handle is pressed, without changing any setting.
    /// </summary>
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

    /// <summary>
    /// The slider drives the enabled state: dragging to 0 disables music, and raising it above 0
    /// while disabled enables it. Analytics is sent only when music was disabled on entry.
    /// </summary>
    public void OnMusicValueChange()
    {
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

    /// <summary>
    /// Same rule as for music, but with no analytics call.
    /// </summary>
    public void OnSoundValueChange()
    {
        UserSettings.SetSoundVolume(SoundSlider.value);

        if (UserSettings.SoundEnabled)
        {
            if (SoundSlider.value == 0)
            {
                UserSettings.SetSoundEnabled(false);
            }
        }
        else if (SoundSlider.value > 0)
        {
            UserSettings.SetSoundEnabled(true);
        }

        CheckSoundButton();
    }

    /// <summary>
    /// Reacts to the music toggle. Turning on with the slider at 0 restores prevValue, which is 0.5
    /// at first. Turning off with a nonzero slider saves that value into prevValue and zeroes the
    /// volume.
    /// </summary>
    void HandleMusicChanged()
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
            if (MusicSlider.value > 0)
            {
                prevValue = MusicSlider.value;
                UserSettings.SetMusicVolume(0f);
                MusicSlider.value = UserSettings.MusicVolume;
                CustomeAnality.settings_change("Music", MusicSlider.value.ToString());
            }
        }
    }

    /// <summary>
    /// Mirrors the music handler and reads and writes the same prevValue, so a value saved by one
    /// channel can be restored on the other.
    /// </summary>
    void HandleSoundChanged()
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
                UserSettings.SetSoundVolume(0f);
                SoundSlider.value = UserSettings.SoundVolume;
                CustomeAnality.settings_change("Sound", SoundSlider.value.ToString());
            }
        }
    }
    
    /// <summary>
    /// Starts as an empty lambda so the static events here can be raised without a null check.
    /// </summary>
    public static event CloseSettingsEvent CloseSettingsChanged = () => { };

    public delegate void CloseSettingsEvent();
    /// <summary>
    /// Listeners are notified first. The panel hides itself only when a menu instance exists.
    /// </summary>
    public void CloseSettings()
    {
        CloseSettingsChanged();
        PlayClick();
        if (NMenu.Instance != null)
        {
            gameObject.SetActive(false);
        }
    }
    public void PlayClick()
    {
        if (SoundPlayer.Instance)
        {
            SoundPlayer.Instance.PlayClick();
        }
    }

    public void OpenSoundPanel()
    {
        SoundPanel.SetActive(true);
    }
    public void CloseSoundPanel()
    {
        SoundPanel.SetActive(false);
    }
    public void OpenGraphycsPanel()
    {
        GraphycsPanel.SetActive(true);
    }
    public void CloseGraphycsPanel()
    {
        GraphycsPanel.SetActive(false);
    }
    public void OpenControlPanel()
    {
        ControlPanel.SetActive(true);
    }
    public void CloseControlPanel()
    {
        ControlPanel.SetActive(false);
    }

    public delegate void ControlLeftRightEvent();
    public static event ControlLeftRightEvent CheckLeftRightControl = () => { };

    public delegate void GraphicsSettingsEvent(int state);
    public static event GraphicsSettingsEvent GraphicsSettingsChanged = (a) => { };

    /// <summary>
    /// Flips the stored handedness flag, reports the new value, notifies listeners, then sets the
    /// check mark from storage.
    /// </summary>
    public void ChangeLeftRightControl()
    {
        SoundPlayer.Instance.Play("click");
        PlayerPrefsHelper.SetBool("isLeftHanded", !PlayerPrefsHelper.GetBool("isLeftHanded"));
        CustomeAnality.FR_Change_LeftHander_Control(PlayerPrefsHelper.GetBool("isLeftHanded"));
        CheckLeftRightControl();
        ShiftkLeftRightMark();
    }
    public void ShiftkLeftRightMark()
    {
        if (PlayerPrefsHelper.GetBool("isLeftHanded"))
        {
            markChangeLeftRight.SetActive(true);
        }
        else
        {
            markChangeLeftRight.SetActive(false);
        }
    }

    /// <summary>
    /// Inverse of the mapping in _GraphicsChange: stored 0 puts the slider at 3, and so on. A
    /// missing key reads as 0, so the slider starts at 3. A stored value outside 0–3 leaves the
    /// slider where it was.
    /// </summary>
    void MoveSliderGraphics()
    {
        if (PlayerPrefs.GetInt("SettingsSelectedGraphics") == 0)
        {
            graphicsSlider.value = 3;
        }
        else if (PlayerPrefs.GetInt("SettingsSelectedGraphics") == 1)
        {
            graphicsSlider.value = 2;
        }
        else if (PlayerPrefs.GetInt("SettingsSelectedGraphics") == 2)
        {
            graphicsSlider.value = 1;
        }
        else if (PlayerPrefs.GetInt("SettingsSelectedGraphics") == 3)
        {
            graphicsSlider.value = 0;
        }
    }

    public delegate void ControlEvent();
    public static event ControlEvent CheckControl = () => { };

    /// <summary>
    /// Stores the chosen index, plays that button's scale tween, highlights it, reports it, then
    /// raises CheckControl.
    /// </summary>
    public void ChangeControl(int i)
    {
        SoundPlayer.Instance.Play("click");
        PlayerPrefsHelper.SetInt("ControlOption", i);
        buttonControl[i].GetComponent<TweenScale>().enabled = true;
        buttonControl[i].GetComponent<TweenScale>().ResetToBeginning();
        ActiveButtonControl(i);
        CustomeAnality.FR_Change_Control(i);
        CheckControl();
    }

    public void ActiveBlur()
    {
    }
    /// <summary>
    /// The third tap shows the FPS object, writes 999999 to PayScores, sets CheatMode to 1 and
    /// shows the cheat button, provided the FPS object is assigned. The fourth tap resets the count
    /// to 0, hides both objects and sets CheatMode to 0.
    /// </summary>
    public void ActiveFPS()
    {
        if (fpsTapCount < 3)
        {
            fpsTapCount += 1;
            if (fpsTapCount == 3 && ObjectFPS != null)
            {
                ObjectFPS.SetActive(true);
                PlayerPrefsHelper.SetInt("PayScores", 999999);
                PlayerPrefsHelper.SetInt("CheatMode", 1);
                if (cheatButton)
                {
                    cheatButton.SetActive(true);
                }
            }
        }
        else
        {
            fpsTapCount = 0;
            if (ObjectFPS != null)
            {
                ObjectFPS.SetActive(false);
            }
            PlayerPrefsHelper.SetInt("CheatMode", 0);
            if (cheatButton)
            {
                cheatButton.SetActive(false);
            }
        }
    }
}
