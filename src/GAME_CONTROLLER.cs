using UnityEngine;

/// <summary>
/// Runner and ragdoll scene settings: mode, game type and level chosen in the menu, read from the
/// prefs the level select writes ("GameMode", "GameType", "Level").
/// </summary>
public class GAME_CONTROLLER : MonoBehaviour
{
    public static GAME_CONTROLLER instance;

    /// <summary>"Story", "Ragdoll" or "Runners".</summary>
    public static string GameMode;
    /// <summary>1 is the train track.</summary>
    public static int GameType;
    public static int Level;
    /// <summary>Length of the level in metres.</summary>
    public static float Distance;
    public static Transform HeroTransform;
    public static bool helpJump;

    /// <summary>Colour of the arrows on the lanes the hero is not on.</summary>
    public Color deactiveColor = new Color(0f, 0.4f, 0f);

    void Awake()
    {
        instance = this;
        helpJump = false;
        GameMode = PlayerPrefsHelper.GetString("GameMode", "Story");
        GameType = PlayerPrefsHelper.GetInt("GameType", 0);
        Level = PlayerPrefsHelper.GetInt("Level", 0);

        // Same distance as the level button shows (LevelEnabled).
        if (CustomeBalance.instance && Level > 0)
            Distance = CustomeBalance.LevelDistance[Level - 1];
        else
            Distance = 250 + 50 * Level;
    }
}
