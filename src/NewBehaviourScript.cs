using UnityEngine;

/// <summary>
/// The runner hero: its animator, lane and score, shared through statics.
/// </summary>
public class NewBehaviourScript : MonoBehaviour
{
    public static NewBehaviourScript instance;

    public delegate void StrafeEvent();
    public static event StrafeEvent StrafeChanged;

    public static Animator animator;

    public static int Scores;
    /// <summary>The record before this run.</summary>
    public static int oldScores;
    /// <summary>Points for one trick, multiplied by Timefortrick.coefficient.</summary>
    public static int bonusScore = 10;
    /// <summary>Tricks since the last voice line.</summary>
    public static int phraseCount;
    public static float coefficient;

    /// <summary>While set, the camera stops following.</summary>
    public static bool action;
    public static bool roofJump;
    /// <summary>Ground height of the hero.</summary>
    public static float level;
    /// <summary>Lane 1..3, as the arrow names.</summary>
    public static int way;

    /// <summary>Buttons instead of swipes ("Control" pref).</summary>
    public bool ButtonMode;

    // Moves requested by the action triggers.
    public bool mobU;
    public bool mobD;
    public bool mobL;
    public bool mobR;

    void Awake()
    {
        instance = this;
        animator = GetComponent<Animator>();
        GAME_CONTROLLER.HeroTransform = transform;

        Scores = 0;
        oldScores = PlayerPrefsHelper.GetInt("Record", 0);
        phraseCount = 0;
        coefficient = 1;
        action = false;
        roofJump = false;
        level = transform.position.y;
        way = transform.position.x <= -1 ? 1 : (transform.position.x >= 1 ? 3 : 2);

        ButtonMode = PlayerPrefsHelper.GetInt("Control", 0) != 0;
    }

    void OnEnable()
    {
        Timefortrick.ScoreChange += new Timefortrick.ScoreUpEvent(CountPhrase);
    }

    void OnDisable()
    {
        Timefortrick.ScoreChange -= new Timefortrick.ScoreUpEvent(CountPhrase);
    }

    void CountPhrase()
    {
        phraseCount++;
    }
}
