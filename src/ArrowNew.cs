/*
 * Shows or hides a hint arrow according to the saved "Line" setting. It refreshes at start and on
 * each hint-settings event received while enabled. When arrow2 is assigned and "Select" is above
 * 0, arrow2 becomes the controlled arrow and the original stays hidden.
 */
using UnityEngine;

public class ArrowNew : MonoBehaviour
{
    public GameObject arrow;
    public GameObject arrow2;
    void Subscribe()
    {
        SettingsPanel.HintChanged += new SettingsPanel.ChangeSettingsEvent(Change);
    }

    void UnSubscribe()
    {
        SettingsPanel.HintChanged -= new SettingsPanel.ChangeSettingsEvent(Change);
    }

    void OnEnable()
    {
        Subscribe();
    }

    void OnDisable()
    {
        UnSubscribe();
    }

    void Change()
    {
        if (PlayerPrefsHelper.GetInt("Line", 0) == 0)
        {
            arrow.SetActive(false);
        }
        else
        {
            arrow.SetActive(true);
        }
    }

    /// <summary>
    /// The event's flag is ignored; the saved setting decides, and a missing key counts as 0, which
    /// hides the arrow.
    /// </summary>
    void Change(bool isArrow)
    {
        if (PlayerPrefsHelper.GetInt("Line", 0) == 0)
        {
            arrow.SetActive(false);
        }
        else
        {
            arrow.SetActive(true);
        }
    }

    void Start()
    {
        arrow.SetActive(false);
        if (arrow2)
        {
            arrow2.SetActive(false);
            if (PlayerPrefsHelper.GetFloat("Select", 0) > 0)
                arrow = arrow2;
        }
        Change();
    }

}
