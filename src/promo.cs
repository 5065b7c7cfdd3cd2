/*
 * Either hides the promo screen or opens a store page in the browser.
 */
using UnityEngine;

public class promo : MonoBehaviour {

	public void ClosePromoScreen() {
		gameObject.SetActive(false);
	}

	public void ToLink() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.rooftopgame");
	}
}
