using UnityEngine;

public class ButtonAnimation : MonoBehaviour {

	/// <summary>
	/// Tween is kept disabled until a press so it does not play on load.
	/// </summary>
	TweenScale TS; //tween scale нажатия

	//awake
	void Awake(){
		TS = GetComponent<TweenScale>();
		TS.enabled = false; //false
	}
	
	//анимация кнопки
	public void AnimateButton() {	
		// Rewind before enabling so repeated presses restart from the start scale.
		TS.ResetToBeginning();
		TS.enabled = true;
	}
}
