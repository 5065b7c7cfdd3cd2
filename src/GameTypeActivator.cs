using UnityEngine;

/// <summary>
/// On a level button: the game type and the map scene of the level.
/// </summary>
public class GameTypeActivator : MonoBehaviour
{
    public int GameType;
    /// <summary>Name of the scene to load.</summary>
    public string map;
}
