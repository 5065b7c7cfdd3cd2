/*
 * Cycles an Image through a list of sprites every timer seconds. In one mode it starts at once and
 * loops. In the other it starts after delay and pauses for delay again after each full pass.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AnimateTrick : MonoBehaviour 
{
	private Image uitex;
    int count;
	public List<Sprite> texture = new List<Sprite>();
	public float timer;
	
	public bool delayOn;
	public float delay;
	void Start()
	{
		uitex=GetComponent<Image>();
		count=0;
		if (!delayOn) InvokeRepeating("Animate", 0, timer);
		else InvokeRepeating("Animate2", delay, timer);
	}
	void  Animate()
	{
	   
		// The sprite list must not be empty, or indexing throws on the first call.
		uitex.sprite=texture[count];
		count++;
		if(count>=texture.Count)
		{count=0;}
	}
	void Animate2()
	{
		// After the last sprite, the repeating call is cancelled and rescheduled, so the first
		// sprite holds for delay seconds before the cycle continues.
		if(count >= texture.Count)
		{
			count = 0;
			uitex.sprite=texture[count];
			CancelInvoke("Animate2");
			InvokeRepeating("Animate2", delay, timer);
		}
		uitex.sprite=texture[count];
		count++;
	}
}
