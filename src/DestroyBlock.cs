using UnityEngine;

/// <summary>
/// A track block with three lanes.
/// </summary>
public class DestroyBlock : MonoBehaviour
{
    public delegate void WarningEvent(bool warning);
    public static event WarningEvent WarningChanged;

    /// <summary>Per lane: the "Select" trick value needed to pass it.</summary>
    public float[] jumpAble = new float[3];
}
