using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the alpha of the uGUI Graphic (Text, Image) on the same object from "from" to "to".
/// </summary>
public class TweenAlphaCanvas : UITweener
{
	[Range(0f, 1f)] public float from = 1f;
	[Range(0f, 1f)] public float to = 1f;

	Graphic graphic;

	protected override void Apply(float factor)
	{
		if (graphic == null)
			graphic = GetComponent<Graphic>();
		Color c = graphic.color;
		c.a = Mathf.Lerp(from, to, factor);
		graphic.color = c;
	}
}
