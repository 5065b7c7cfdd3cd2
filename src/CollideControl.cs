using UnityEngine;

/// <summary>
/// The hero's collision rig and the shared death flag.
/// </summary>
public class CollideControl : MonoBehaviour
{
    public static CollideControl instance;

    public delegate void RespawnEvent();
    public static event RespawnEvent HeroRespawn;

    public static bool death;

    /// <summary>The rig; its first child is the hips.</summary>
    public Transform rigtransform;

    void Awake()
    {
        instance = this;
        death = false;
    }
}
