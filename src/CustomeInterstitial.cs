using UnityEngine;

/// <summary>
/// The game's link to the ads: interstitials between screens, and the rewarded video the game
/// asks for. It answers FREERUN_GAME.FailCheck with whether a rewarded video is ready (continue
/// window or lose window), plays the video on GlobalControllerFR.PlayRewardCheck and passes
/// FREERUN_GAME.TestReward2xCheck on as ReadyReward2xCheck.
/// </summary>
public class CustomeInterstitial : MonoBehaviour
{
	public static CustomeInterstitial instance;

	/// <summary>
	/// Set while the ad-free period bought with rewarded videos runs.
	/// </summary>
	public static bool blockInterstitial;

	public delegate void ReadyRewardEvent(bool isReady);
	public static event ReadyRewardEvent ReadyRewardCheck = delegate { };
	public delegate void ReadyReward2xEvent();
	public static event ReadyReward2xEvent ReadyReward2xCheck = delegate { };

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		FREERUN_GAME.FailCheck += CheckReward;
		FREERUN_TUTOR.TestRewardCheck += CheckReward;
		FREERUN_GAME.TestReward2xCheck += CheckReward2x;
		GlobalControllerFR.PlayRewardCheck += PlayReward;
	}

	void OnDisable()
	{
		FREERUN_GAME.FailCheck -= CheckReward;
		FREERUN_TUTOR.TestRewardCheck -= CheckReward;
		FREERUN_GAME.TestReward2xCheck -= CheckReward2x;
		GlobalControllerFR.PlayRewardCheck -= PlayReward;
	}

	void CheckReward()
	{
		ReadyRewardCheck(AMEvents.Ad.RewardedVideo.IsReady());
	}

	void CheckReward2x()
	{
		ReadyReward2xCheck();
	}

	public void Show()
	{
		if (blockInterstitial || PlayerPrefsHelper.GetInt("NoAds", 0) == 1)
			return;
		AMEvents.Ad.Interstitial.Show();
	}

	public void PlayReward()
	{
		AMEvents.Ad.RewardedVideo.Show();
	}

	/// <summary>
	/// A won round of the story: an interstitial before the next round.
	/// </summary>
	public void StoryWin()
	{
		Show();
	}
}
