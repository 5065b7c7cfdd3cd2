/*
 * Shows an achievement's locked or unlocked state from saved player preferences when the object
 * starts. A plain achievement is unlocked when its key holds 1. A counted one reads the key with
 * "_count" appended and unlocks once that value reaches maxValue; until then it shows progress
 * such as "3/10".
 */
using UnityEngine;
using UnityEngine.UI;

public class Achieve : MonoBehaviour
{
    [Header("Has Count?")]
    public bool count;
    public int maxValue;

    [Header("Prefs Name")]

    public string AchieveName;

    [Header("Elements")]
    public Transform locker;
    public Text outputText;
    public GameObject badge;

    void Start ()
    {
        CheckAchieve();
    }

    void CheckAchieve()
    {
        if (!count)
        {
            // A key that was never saved reads as 0, so the achievement stays locked.
            if (PlayerPrefs.GetInt(AchieveName) == 1)
            {
                locker.gameObject.SetActive(false);
            }
            else
            {
                locker.gameObject.SetActive(true);
                badge.SetActive(false);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("" + AchieveName + "_count") >= maxValue)
            {
                locker.gameObject.SetActive(false);
            }
            else
            {
                locker.gameObject.SetActive(true);
                // For a locked counted achievement the badge stays visible to carry the progress
                // text, while a locked plain one hides it.
                badge.SetActive(true);
                outputText.text = "" + PlayerPrefs.GetInt("" + AchieveName + "_count") + "/" + maxValue;
            }
        }
    }
}
