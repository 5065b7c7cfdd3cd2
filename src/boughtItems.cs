using UnityEngine;

/// <summary>
/// Shows a one-time purchase badge for the product in inapp, only while the "INAPP" flag is 1.
/// </summary>
public class boughtItems : MonoBehaviour {
	
	//INAPP que comparar
	public string inapp;

	//texture en sombrero1
	public Texture combo1;

	//awake
	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {
		if (PlayerPrefsHelper.GetInt("INAPP",0) == 1) { //Si han comprados todo no enseñar y poner a on
			Show();
		}
		else { // mostrar segun producto
			gameObject.GetComponent<UITexture>().enabled = false;
		}
	}
	
	//mostrar segun producto
	void Show () {
		if (combo1 != null) {
			gameObject.GetComponent<UITexture>().mainTexture = combo1;
		}
		// Combo2 is checked under the Combo1 keys, so both share one "shown" flag.
		if (inapp == "Combo2") { 
			inapp = "Combo1";
		}
		if (inapp == "Combo1") { //COmprado Combo 1
			// Setting the "shown" key makes the badge animate only once per purchase across
			// sessions.
			if (PlayerPrefsHelper.GetInt(inapp,0) == 1 && PlayerPrefsHelper.GetInt(inapp + "shown",0) == 0) { //Si han comprado algo que todavia no se ha enseñado enseñarlo
				PlayerPrefsHelper.SetInt(inapp + "shown",1);
				gameObject.GetComponent<UITexture>().enabled = true;
				gameObject.GetComponent<TweenAlpha>().enabled = true;
				gameObject.GetComponent<TweenScale>().enabled = true;
			}
			else { //Si ya se han enseñado no enseñar
				gameObject.GetComponent<UITexture>().enabled = false;
			}
		}
		else { //Resto
			// Single items are not shown separately once Combo1 has been bought.
			if (PlayerPrefsHelper.GetInt(inapp,0) == 1 && PlayerPrefsHelper.GetInt(inapp + "shown",0) == 0 && PlayerPrefsHelper.GetInt("Combo1",0) != 1) { //Si han comprado algo que todavia no se ha enseñado enseñarlo
				PlayerPrefsHelper.SetInt(inapp + "shown",1);
				gameObject.GetComponent<UITexture>().enabled = true;
				gameObject.GetComponent<TweenAlpha>().enabled = true;
				gameObject.GetComponent<TweenScale>().enabled = true;
			}
			else { //Si ya se han enseñado no enseñar
				gameObject.GetComponent<UITexture>().enabled = false;
			}
		}
	}
}
