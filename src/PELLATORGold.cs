/*
 * Keeps one gold counter in PlayerPrefs through PlayerPrefsHelper; it reads as zero when nothing
 * is stored yet.
 */
using UnityEngine;

public static class PELLATORGold
{
    public static int Value
    {
        get
        {
            return PlayerPrefsHelper.GetInt("PELLATORGold.", 0);
        }

        set
        {
            PlayerPrefsHelper.SetInt("PELLATORGold.", value);
        }
    }
}
