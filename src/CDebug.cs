using UnityEngine;

/// <summary>
/// Debug output of the game controllers, written to the Unity console.
/// </summary>
public static class CDebug
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
