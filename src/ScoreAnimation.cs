/*
 * Shows floating "+N" score texts that fly from the player's screen position toward a fixed point.
 * Awake caches the Text and tween components of each pooled transform and subscribes to the score
 * event. Each ShowScore call takes the next pooled text in turn and restarts its fade, scale and
 * move tweens, so texts can overlap. The target point is recomputed from screen size when graphics
 * settings change.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ScoreAnimation : MonoBehaviour
{

    #region Unity side singleton

    /// <summary>
    /// Awake sets this to the last instance to wake, and nothing here clears it.
    /// </summary>
    public static ScoreAnimation instance;
    #endregion

    #region Private vars
    /// <summary>
    ///  index of text coin animation score
    /// </summary>
    private int scoreTextNumber;

    private Vector3 toPosition;
    private Vector3 fromPosition;
    #endregion

    #region Public vars and inspector's

    public Camera globalCamera;
    public Transform playerTransform;

    /// <summary>
    /// Pool of score texts. Awake fills the four lists below in the same order, so one index
    /// reaches all the components of one text.
    /// </summary>
    public List<Transform> scoreTransform = new List<Transform>();
    private List<Text> scoreText = new List<Text>();
    private List<TweenAlphaCanvas> scoreAlpha = new List<TweenAlphaCanvas>();
    private List<TweenScale> scoreScale = new List<TweenScale>();
    private List<TweenPosition> scorePosition = new List<TweenPosition>();
    #endregion
    #region Unity's funcs
    private void Awake()
    {
        instance = this;
        NewPositionToFinish(0f);

        for (int i = 0; i < scoreTransform.Count; i++)
        {
            scoreText.Add(scoreTransform[i].GetComponent<Text>());
            scoreAlpha.Add(scoreTransform[i].GetComponent<TweenAlphaCanvas>());
            scoreScale.Add(scoreTransform[i].GetComponent<TweenScale>());
            scorePosition.Add(scoreTransform[i].GetComponent<TweenPosition>());
            scoreText[i].text = string.Empty;
        }
        Subscribe();
    }
    /// <summary>
    /// The target is 20% of screen width and about 23% of height, e.g. (384, 252) on 1920x1080. The
    /// float argument is ignored, which lets this method serve as the graphics-change handler.
    /// </summary>
    void NewPositionToFinish(float nenuzhnayPeremenaya)
    {
        toPosition = new Vector3(Screen.width * 0.6f / 3, Screen.height * 0.7f / 3, 0);
    }
    void OnDestroy()
    {
        UnSubscribe();
    }

    void OnEnable()
    {
    }
    void OnDisable()
    {
    }
    void Subscribe()
    {
        GraphicSettings.ChangeGraphics += NewPositionToFinish;
        FREERUN_GAME.ScoreCheck += ShowScore;
    }
    void UnSubscribe()
    {
        GraphicSettings.ChangeGraphics -= NewPositionToFinish;
        FREERUN_GAME.ScoreCheck -= ShowScore;
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        if (!playerTransform)
        {
            // With no target assigned, falls back to the first child of the player's rig.
            playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<ThirdPersonCharacter>().m_Rig.transform.GetChild(0);
        }
        if (!globalCamera)
        {
            globalCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        }
    }

    public void ShowScore(float score)
    {
        // Places the text over the player, then offsets the tween start by a random amount of up
        // to about 20 units across and 10 units up or down.
        scoreTransform[scoreTextNumber].position = globalCamera.WorldToScreenPoint(playerTransform.position);
        scoreText[scoreTextNumber].text = "+" + (int)score;
        scoreAlpha[scoreTextNumber].ResetToBeginning();
        scoreAlpha[scoreTextNumber].enabled = true;
        scoreScale[scoreTextNumber].ResetToBeginning();
        scoreScale[scoreTextNumber].enabled = true;
        fromPosition.x = scoreTransform[scoreTextNumber].localPosition.x + Random.Range(-20, 20);
        fromPosition.y = scoreTransform[scoreTextNumber].localPosition.y + Random.Range(-10, 10);
        SetDuration();
        scorePosition[scoreTextNumber].from = fromPosition;
        scorePosition[scoreTextNumber].to = toPosition;
        scorePosition[scoreTextNumber].ResetToBeginning();
        scorePosition[scoreTextNumber].enabled = true;
        // Round-robin: with four pooled texts the index runs 0, 1, 2, 3, 0 and so on.
        if (scoreTextNumber < scoreTransform.Count - 1)
        {
            scoreTextNumber++;
        }
        else
        {
            scoreTextNumber = 0;
        }
    }
    void SetDuration()
    {
        scorePosition[scoreTextNumber].duration = 1;
        scoreAlpha[scoreTextNumber].duration = scorePosition[scoreTextNumber].duration;
        scoreScale[scoreTextNumber].duration = scorePosition[scoreTextNumber].duration;
    }
}
