using UnityEngine;
using UnityEngine.UI;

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

    private float startZ;

    void Awake()
    {
        instance = this;
        animator = GetComponent<Animator>();
        GAME_CONTROLLER.HeroTransform = transform;

        Scores = 0;
        oldScores = PlayerPrefsHelper.GetInt("Record", 0);
        phraseCount = 0;
        coefficient = 1;
        Timefortrick.coefficient = 1;
        action = false;
        roofJump = false;
        level = transform.position.y;
        way = transform.position.x <= -1 ? 1 : (transform.position.x >= 1 ? 3 : 2);
        startZ = transform.position.z;

        ButtonMode = PlayerPrefsHelper.GetInt("Control", 0) != 0;
    }

    void OnEnable()
    {
        Timefortrick.ScoreChange += new Timefortrick.ScoreUpEvent(CountPhrase);
        TimeForTrickTrain.ScoreChange += new TimeForTrickTrain.ScoreUpEvent(TrainTrick);
        Collisions.HeroFall += new Collisions.HeroFallEvent(SaveRecords);
        fall_level_2.HeroFall += new fall_level_2.HeroFallEvent(SaveRecords);
    }

    void OnDisable()
    {
        Timefortrick.ScoreChange -= new Timefortrick.ScoreUpEvent(CountPhrase);
        TimeForTrickTrain.ScoreChange -= new TimeForTrickTrain.ScoreUpEvent(TrainTrick);
        Collisions.HeroFall -= new Collisions.HeroFallEvent(SaveRecords);
        fall_level_2.HeroFall -= new fall_level_2.HeroFallEvent(SaveRecords);
    }

    /// <summary>
    /// Applies each move the action triggers asked for once: left/right go one lane over (lanes at
    /// x -2, 0, 2), up jumps, down slides.
    /// </summary>
    void Update()
    {
        if (mobL || mobR)
        {
            way = Mathf.Clamp(way + (mobL ? -1 : 1), 1, 3);
            transform.position = new Vector3((way - 2) * 2f, transform.position.y, transform.position.z);
            mobL = mobR = false;
            if (StrafeChanged != null) StrafeChanged();
        }
        if (mobU) { animator.Play("Jump"); mobU = false; }
        if (mobD) { animator.Play("Slide"); mobD = false; }
    }

    /// <summary>A train trick scores as a street trick does (Timefortrick.ScoreUp).</summary>
    void TrainTrick()
    {
        CountPhrase();
        Scores += (int)(bonusScore * Timefortrick.coefficient);
        GameObject label = GameObject.FindGameObjectWithTag("ScorePlayer");
        if (label) label.GetComponent<Text>().text = "" + Scores;
    }

    /// <summary>The run ends: a better score and distance are stored.</summary>
    void SaveRecords(int deathCount)
    {
        int distance = (int)(transform.position.z - startZ);
        string heroRecord = "Heroes" + PlayerPrefsHelper.GetInt("Heroes", 0) + "Record";
        if (Scores > PlayerPrefsHelper.GetInt("Record", 0)) PlayerPrefsHelper.SetInt("Record", Scores);
        if (distance > PlayerPrefsHelper.GetInt("Distance", 0)) PlayerPrefsHelper.SetInt("Distance", distance);
        if (distance > PlayerPrefsHelper.GetInt(heroRecord, 0)) PlayerPrefsHelper.SetInt(heroRecord, distance);
    }

    void CountPhrase()
    {
        phraseCount++;
    }
}
