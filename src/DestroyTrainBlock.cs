using UnityEngine;

/// <summary>
/// A train track block with three lanes.
/// </summary>
public class DestroyTrainBlock : MonoBehaviour
{
    public delegate void WarningEvent(bool warning);
    public static event WarningEvent WarningChanged;

    /// <summary>Per lane: the "Select" trick value needed to pass it.</summary>
    public float[] jumpAble = new float[3];

    private bool near;

    void OnEnable()
    {
        NewBehaviourScript.StrafeChanged += new NewBehaviourScript.StrafeEvent(Warn);
    }

    void OnDisable()
    {
        NewBehaviourScript.StrafeChanged -= new NewBehaviourScript.StrafeEvent(Warn);
    }

    /// <summary>The hero coming within 16 m (as the arrows) is warned once, then on each lane change.</summary>
    void Update()
    {
        bool was = near;
        near = NewBehaviourScript.instance && Mathf.Abs(transform.position.z - NewBehaviourScript.instance.transform.position.z) < 16f;
        if (near && !was) Warn();
    }

    /// <summary>Warns whether the hero's lane needs a trick better than the chosen one (as ArrowColor).</summary>
    void Warn()
    {
        if (near && WarningChanged != null)
            WarningChanged(PlayerPrefs.GetFloat("Select") < jumpAble[NewBehaviourScript.way - 1]);
    }
}
