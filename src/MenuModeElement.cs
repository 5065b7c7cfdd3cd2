using UnityEngine;

/// <summary>
/// A mode or character element of the menu. UnlockMode and UnlockCharacter: one was unlocked;
/// ChosenCharacter(index): a character was chosen.
/// </summary>
public class MenuModeElement : MonoBehaviour
{
	public delegate void UnlockEvent();
	public static event UnlockEvent UnlockMode = delegate { };
	public static event UnlockEvent UnlockCharacter = delegate { };
	public delegate void ChosenCharacterEvent(int characterIndex);
	public static event ChosenCharacterEvent ChosenCharacter = delegate { };
}
