/*
 * Doubles the stored global score after a rewarded video and counts the on-screen number up in ten
 * steps before saving. PlayReward2x asks for the video. The ad success event, subscribed only
 * while the object is enabled, starts the count. The count reschedules itself, then saves the
 * doubled value, hides the offer button and turns the second buttons green.
 */
using UnityEngine;
using UnityEngine.UI;

public class Reward2x : MonoBehaviour
{
    public GameObject button;
    public Image[] buttonSecond;
    public Sprite orangeTextureForButton;
    public Sprite greenTextureForButton;

    public Text textScore;

    /// <summary>
    /// Holds the displayed count. Start reads it from storage, so the count begins at the score
    /// before doubling.
    /// </summary>
    float scoreTemp;

    TweenScale scoreTween;

    int numberAnim = 10;

    void Awake()
    {
        for (int i = 0; i < buttonSecond.Length; i++)
        {
            buttonSecond[i].sprite = orangeTextureForButton;
        }
    }

    // Use this for initialization
    void Start()
    {
        scoreTemp = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal");
        scoreTween = textScore.GetComponent<TweenScale>();
    }

    void OnEnable()
    {
        Subscribe();
    }

    void OnDisable()
    {
        UnSubscribe();
    }

    void Subscribe()
    {
        AMEvents.Ad.RewardedVideo.Success += AnimScore;
    }
    void UnSubscribe()
    {
        AMEvents.Ad.RewardedVideo.Success -= AnimScore;
    }

    public void PlayReward2x()
    {
        GlobalControllerFR.Instance.PlayReward();
        CustomeAnality.Reward2x_Start();
    }

    void AnimScore()
    {
        AnimScore(0);
    }

    /// <summary>
    /// Ten calls each add a tenth and truncate to int, and an eleventh call saves. With a stored
    /// 250 the text reads 275, 300 … 500, then 500 is saved. Each step schedules the next one 0.1 s
    /// later.
    /// </summary>
    void AnimScore(int i)
    {
        if (numberAnim > 0)
        {
            numberAnim--;
            scoreTemp = (int)(scoreTemp + PlayerPrefsHelper.GetFloat("FR_ScoreGlobal") / 10);
            textScore.text = scoreTemp.ToString();
            SoundPlayer.Instance.Play("coin");
            scoreTween.enabled = true;
            scoreTween.ResetToBeginning();
            Invoke("AnimScore", 0.1f);
        }
        else
        {
            PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", PlayerPrefsHelper.GetFloat("FR_ScoreGlobal") * 2);
            textScore.text = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal").ToString();
        }

        if (button.activeSelf)
        {
            CustomeAnality.Reward2x_Success();
            button.SetActive(false);
            for (int j = 0; j < buttonSecond.Length; j++)
            {
                buttonSecond[j].sprite = greenTextureForButton;
            }
        }
    }
}
