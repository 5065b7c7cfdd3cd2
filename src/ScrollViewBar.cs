using UnityEngine;

public class ScrollViewBar : MonoBehaviour {

	private UIProgressBar bar;
	public UISlider slider;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnBarChange()
	{
		// Copies the bar value to the slider; ScrollViewDragThumb copies it back.
		slider.value = gameObject.GetComponent<UIProgressBar>().value;
	}
}
