using UnityEngine;

/// <summary>
/// The "get coins" element of the menu. RewardDone: coins were given for a rewarded video;
/// TestReward(amount): the editor test reward.
/// </summary>
public class GetCoinsElement : MonoBehaviour
{
	public delegate void RewardDoneEvent();
	public static event RewardDoneEvent RewardDone = delegate { };
	public delegate void TestRewardEvent(int amount);
	public static event TestRewardEvent TestReward = delegate { };
}
