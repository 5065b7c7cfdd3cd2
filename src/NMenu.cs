using UnityEngine;

/// <summary>
/// The main menu object. Instance is set while the menu is loaded; AutoUnlock makes the next level
/// simply the next build index.
/// </summary>
public class NMenu : MonoBehaviour
{
	public static NMenu Instance;
	public static bool AutoUnlock;

	void Awake()
	{
		Instance = this;
	}
}
