using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the color of the uGUI Graphic (Text, Image) on the same object from "from" to "to".
/// </summary>
public class TweenColorCanvas : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Graphic graphic;

	protected override void Apply(float factor)
	{
		if (graphic == null)
			graphic = GetComponent<Graphic>();
		graphic.color = Color.Lerp(from, to, factor);
	}
}
