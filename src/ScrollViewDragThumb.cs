using UnityEngine;

public class ScrollViewDragThumb : MonoBehaviour {
	
	public UIProgressBar bar;
	private UISlider slider;
	
	// Use this for initialization
	void Start () {
		slider = gameObject.GetComponent<UISlider>();

		// Starts at the top; the change callback may push this to the bar.
		slider.value = 0;	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnChangePosition()
	{
		// Skips calls that arrive before Start has fetched the slider.
		if(slider != null)
			bar.value = slider.value;
		
	}
}
