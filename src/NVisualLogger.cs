using UnityEngine;

/// <summary>
/// Trace of the round counter changes, written to the Unity console (an on-screen logger such as
/// logger.cs picks it up from there).
/// </summary>
public static class NVisualLogger
{
	public static void Log(string message)
	{
		Debug.Log("[NVisualLogger] " + message);
	}
}
