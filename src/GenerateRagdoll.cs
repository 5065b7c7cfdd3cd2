using UnityEngine;

/// <summary>
/// Ragdoll mode: holds the score of the current throw.
/// </summary>
public class GenerateRagdoll : MonoBehaviour
{
    public static int currentScore;

    void Awake()
    {
        currentScore = 0;
    }
}
