/*
 * Reloads the currently loaded scene by name when ButtonRestart is called.
 */
using UnityEngine;

public class UI_Controller : MonoBehaviour {

	public UI_Controller()
	{
	}

	public void ButtonRestart()
	{
		Application.LoadLevel(Application.loadedLevelName);
	}
}
