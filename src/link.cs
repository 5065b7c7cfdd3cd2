/*
 * ToLink opens a fixed store page through Application.OpenURL.
 */
using UnityEngine;

public class link : MonoBehaviour {

	public bool menuButton;

	public void ToLink()
	{
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.zaldezo.RooftopParkourgp");
	}
}
