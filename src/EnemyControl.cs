using UnityEngine;

/// <summary>
/// The rival runner: its animator, score and the distance it has run.
/// </summary>
public class EnemyControl : MonoBehaviour
{
    public static Animator animator;
    public static int Scores;
    public static float dist;

    private float startZ;

    void Awake()
    {
        animator = GetComponent<Animator>();
        Scores = 0;
        dist = 0;
        startZ = transform.position.z;
    }

    void Update()
    {
        dist = transform.position.z - startZ;
    }

    /// <summary>The rival scores at each trick zone it passes, at the hero's rate.</summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Timefortrick>() || other.GetComponent<TimeForTrickTrain>())
            Scores += NewBehaviourScript.bonusScore;
    }
}
