using UnityEngine;

/// <summary>
/// A mode or character element of the menu. UnlockMode and UnlockCharacter are the menu's own
/// unlock events under these names (ChooseFRMode.PurchaseModeCheck, CharacterChoose.OpenCharacter);
/// ChosenCharacter(index): a character was chosen.
/// </summary>
public class MenuModeElement : MonoBehaviour
{
	public static event ChooseFRMode.PurchaseModeEvent UnlockMode
	{
		add { ChooseFRMode.PurchaseModeCheck += value; }
		remove { ChooseFRMode.PurchaseModeCheck -= value; }
	}
	public static event CharacterChoose.OpenCharacterEvent UnlockCharacter
	{
		add { CharacterChoose.OpenCharacter += value; }
		remove { CharacterChoose.OpenCharacter -= value; }
	}
	public delegate void ChosenCharacterEvent(int characterIndex);
	public static event ChosenCharacterEvent ChosenCharacter = delegate { };

	public static void ChooseCharacter(int characterIndex)
	{
		ChosenCharacter(characterIndex);
	}
}
