// Stand-in for NGUI (third-party UI): the tween family UITweener, TweenScale, TweenPosition, TweenRotation,
// TweenColor, TweenAlpha. A tweener moves its factor 0..1 over real time (scaled time when told not to
// ignore the time scale) while enabled and hands it to Apply; a Once tween calls its onFinished delegates (EventDelegate) when it ends.
using System.Collections.Generic;
using UnityEngine;

// A method set in the inspector to be called back.
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public void Execute() { callback(); }
}

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float direction = 1f;	// 1 forward, -1 backward
	bool started;
	float delayLeft;

	// Sets the tweened value for a factor from 0 (from) to 1 (to).
	protected abstract void Apply(float factor);

	void Update()
	{
		float dt = ignoreTimeScale ? Host.frameTime : Time.deltaTime;
		if (!started)
		{
			started = true;
			delayLeft = delay;
		}
		if (delayLeft > 0f)
		{
			delayLeft -= dt;
			if (delayLeft > 0f) return;
			dt = -delayLeft;
		}

		factor += duration > 0f ? direction * dt / duration : direction;
		if (style == Style.Once && (direction > 0f ? factor >= 1f : factor <= 0f))
		{
			factor = Mathf.Clamp01(factor);
			Apply(factor);
			enabled = false;
			foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
			return;
		}
		if (style == Style.Loop)
		{
			while (factor > 1f) factor -= 1f;
			while (factor < 0f) factor += 1f;
		}
		else if (style == Style.PingPong)
		{
			if (factor > 1f) { factor = 2f - factor; direction = -direction; }
			else if (factor < 0f) { factor = -factor; direction = -direction; }
			factor = Mathf.Clamp01(factor);
		}
		Apply(factor);
	}

	// Puts the value at the start of the current direction; the delay counts again.
	public void ResetToBeginning()
	{
		started = false;
		factor = direction > 0f ? 0f : 1f;
		Apply(factor);
	}

	public void Play() { Play(true); }

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

// from/to are Euler angles, interpolated as angles, so 0 -> 360 makes a full turn.
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}

// Tints the UIWidget on the same object, or else the material of its Renderer (ArrowColor's arrows).
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Apply(float factor)
	{
		Color c = Color.Lerp(from, to, factor);
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = c;
		else if (GetComponent<Renderer>() != null) GetComponent<Renderer>().material.color = c;
	}
}

// Fades the alpha of the UIWidget on the same object, or else of its Renderer's material.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Apply(float factor)
	{
		float a = Mathf.Lerp(from, to, factor);
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) { Color c = w.color; c.a = a; w.color = c; }
		else if (GetComponent<Renderer>() != null) { Color c = GetComponent<Renderer>().material.color; c.a = a; GetComponent<Renderer>().material.color = c; }
	}
}
