// Stand-in for the Steam achievements component (SteamAchievement on the achievements object): no Steam
// client, it keeps the unlocked ids and logs them.
using System.Collections.Generic;
using UnityEngine;

public class SteamAchievement : MonoBehaviour
{
	public List<string> Unlocked = new List<string>();

	public void UnlockAchievement(string id)
	{
		if (Unlocked.Contains(id)) return;
		Unlocked.Add(id);
		Debug.Log("Steam achievement unlocked: " + id);
	}
}
