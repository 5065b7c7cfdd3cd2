// Stand-in for the ads SDK's event API (namespace AMEvents): app pause/resume events, interstitial,
// rewarded video and banner. No ad network: a Show plays its ad through at once; the host clicks the
// cross-promotion with Ad.ClickCross() and says with RewardedVideo.Available whether a video is at hand.
using System;

namespace AMEvents
{
	public class AMEvents
	{
		// The SDK's app pause/resume notices; nothing in the stand-in pauses the app, so they stay quiet.
		public static event Action PauseEvent;
		public static event Action ResumeEvent;
	}

	public class Ad
	{
		// A click on the ad's cross-promotion (the game answers with its ad-removal offer).
		public static event Action CrossClicked;

		// Host side: the player clicks the ad's cross-promotion.
		public static void ClickCross()
		{
			if (CrossClicked != null) CrossClicked();
		}

		public static class Interstitial
		{
			public static event Action Impression;

			public static void Show()
			{
				if (Impression != null) Impression();
			}
		}

		public static class RewardedVideo
		{
			public static event Action<int> Success;
			public static event Action Impression;
			public static event Action Closed;
			public static event Action Ready;

			// Host side: whether a video is at hand (the network may have none to give).
			public static bool Available = true;

			public static bool IsReady() { return Available; }

			// Watched to the end: Impression, the reward (one unit), Closed; then the next video is ready.
			// With no video at hand nothing is shown.
			public static void Show()
			{
				if (!Available) return;
				if (Impression != null) Impression();
				if (Success != null) Success(1);
				if (Closed != null) Closed();
				if (Ready != null) Ready();
			}
		}

		public static class Banner
		{
			public static bool Disabled { get; private set; }

			public static void DisableAd() { Disabled = true; }
		}
	}
}
