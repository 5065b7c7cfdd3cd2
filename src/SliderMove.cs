using UnityEngine;
using UnityEngine.UI;

public class SliderMove : MonoBehaviour {

	private float level;

	private bool oncePlay;

	private bool isSlider;

	private  Image myImage;

	// Use this for initialization
	void Start () {

		oncePlay = false;

		level = GAME_CONTROLLER.Level;

		// A NGUI UISlider is animated if present; otherwise the fill of a Unity UI Image is.
		if (gameObject.GetComponent<UISlider> () != null) {		//has component UISlider
			isSlider = true;
		} else {								//has component uiPanel
			myImage = gameObject.GetComponent<Image> ();
		}
	}
	
	void FixedUpdate () {
		if (isSlider) {			//slider
			// The target is Level / level count, so level 3 of 10 fills to 0.3. It grows 0.005 per
			// physics step and can overshoot by up to one step.
			if (gameObject.GetComponent<UISlider> ().value < level / LevelSelect.LevelsArray.Count) {		// change slider smoothly
				gameObject.GetComponent<UISlider> ().value += 0.005f;
			}else {
				// The sound plays once, on the first step at or past the target.
				if(!oncePlay)
				{
					SoundPlayer.Instance.Play("points", 1);
					oncePlay = true;
				}				//play sound when slider ends
			}
		} else {					//progressbar
			if (myImage.fillAmount < level / LevelSelect.LevelsArray.Count) {		// change progress bar smoothly
				myImage.fillAmount += 0.005f;
			}else {
				if(!oncePlay)
				{
					SoundPlayer.Instance.Play("points", 1);
					oncePlay = true;
				}				//play sound when bar fills
			}
		}	
	}
}
