using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// The level select menu: chosen mode and hero, and the start of the chosen level.
/// </summary>
public class LevelSelect : MonoBehaviour
{
    public static int stars;
    public static int crutch;
    /// <summary>Chosen hero, 1-based; 0 is none.</summary>
    public static int heroRunners;
    public static bool locked = true;
    public static string GameMode = "Story";
    public static List<LevelEnabled> LevelsArray = new List<LevelEnabled>();

    /// <summary>The shop tab sells for real money.</summary>
    public bool INAPP;

    void Awake()
    {
        LevelsArray.Clear();
        LevelsArray.AddRange(GetComponentsInChildren<LevelEnabled>(true));
    }

    /// <summary>
    /// Starts the level LevelEnabled put into "Level", "GameType" and "Map".
    /// </summary>
    public void Play_EnergyCheck()
    {
        PlayerPrefsHelper.SetString("GameMode", GameMode);
        PlayerPrefsHelper.SetInt("Heroes", heroRunners);
        SceneManager.LoadScene(PlayerPrefsHelper.GetString("Map", ""));
    }
}
