/*
 * Counts watched reward videos and switches interstitial ads off once enough have been watched.
 * The button sprite shows whether a rewarded video is ready. It is refreshed on enable and on
 * every Ready event. Each Success event adds one to the saved ADSRewardCount and updates the
 * label. When the count reaches rewardMax, it saves a block start time, blocks interstitials and
 * hides the grandparent panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RemoveADSForRewardElement : MonoBehaviour {
	[Header("Button Preferences")]
	[SerializeField] private Image Button;
	[SerializeField] private Sprite NotActiveSprite;
	[SerializeField] private Sprite ActiveSprite;
	[Header("reward count")]
	[SerializeField] private Text rewardCount;
	[SerializeField] private ProtectedInt rewardMax = 10;
	
	//---------------------
	//--- MonoBehaviour ---
	//---------------------
	void Awake() { Init(); }

	void OnEnable() {
		Subscribe ();
		Init_Button ();
	}
	
	void OnDisable() { UnSubscribe(); }

	//--- Funcs ---
	void Subscribe () {
		AMEvents.Ad.RewardedVideo.Success += RewardSuccess;
		AMEvents.Ad.RewardedVideo.Ready += Init_Button;
	}

	void UnSubscribe () {
		AMEvents.Ad.RewardedVideo.Success -= RewardSuccess;
		AMEvents.Ad.RewardedVideo.Ready -= Init_Button;
	}
	
	void Init() {
		if( CustomeBalance.instance ) {
			// The balance value replaces the serialized default of 10, but only when a
			// CustomeBalance instance exists.
			this.rewardMax = CustomeBalance.RewardMaxCountForNoADS;
		}

		RefreshRewardCounter ();
	}

	//--- Button ---
	bool isRewardReady () { return AMEvents.Ad.RewardedVideo.IsReady (); }
	
	void Init_Button () {
		this.Button.sprite = isRewardReady() ? ActiveSprite : NotActiveSprite;
	}

	//--- Reward ---
	void RewardSuccess (int empty) {
		// The int argument is ignored, so each success adds exactly one.
		PlayerPrefsHelper.SetInt("ADSRewardCount", PlayerPrefsHelper.GetInt("ADSRewardCount", 0) + 1);
		
		Init_Button ();
		RefreshRewardCounter ();

		// The check uses >=, so a count already past the limit, such as 11 of 10, still triggers
		// the block.
		if( PlayerPrefsHelper.GetInt("ADSRewardCount", 0) >= this.rewardMax ) {
			// The time is stored as text in the current culture's default date format.
			PlayerPrefsHelper.SetString( "NoAdsBlockStartTime", DateTime.Now.ToString() );
			CustomeInterstitial.blockInterstitial = true;
			this.transform.parent.parent.gameObject.SetActive( false );
			CanvasController.instance.ReCalculate();
		}

		CustomeAnality.RewardForNoADS();
	}

	void RefreshRewardCounter () {
		// The label reads, for example, 3/10. The count is not capped, so it can also show 11/10.
		rewardCount.text = PlayerPrefsHelper.GetInt("ADSRewardCount", 0).ToString() + "/" + rewardMax.ToString();
	}
	
	//--- Events ---
	public void OnRewardButtonPress ()
	{
		if ( isRewardReady () ) {
			SoundPlayer.Instance.PlayClick();
			CustomeInterstitial.instance.PlayReward();
		} else {
			SoundPlayer.Instance.PlayFail();
		}
	}
}
