// Stand-in for NGUI (third-party UI): the widgets UIWidget, UILabel, UISprite, UITexture and the bars
// UIProgressBar, UISlider, with the members the game's scripts use. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

// The game only switches sprites on and off (enabled).
public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIProgressBar : MonoBehaviour
{
	float current;

	// Called after the value has changed (the inspector wires handlers such as ScrollViewBar.OnBarChange).
	public List<Action> onChange = new List<Action>();

	// 0..1; a change calls onChange once, setting the same value again calls nothing, so two bars that
	// copy each other's value settle.
	public float value
	{
		get { return current; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == current) return;
			current = v;
			foreach (Action a in onChange.ToArray()) a();
		}
	}
}

public class UISlider : UIProgressBar
{
}
