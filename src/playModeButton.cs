/*
 * Shows and enables the play button only when a hero is chosen and that hero's line entry is
 * unlocked.
 */
using UnityEngine;

public class playModeButton : MonoBehaviour
{
	ChooseHeroLine[] heroesBut;
	public GameObject heroesLine;
	private UISprite texture;
	private BoxCollider col;

	void Start ()
	{
		texture = gameObject.GetComponent<UISprite>();
		col = gameObject.GetComponent<BoxCollider>();
		heroesBut = heroesLine.GetComponentsInChildren<ChooseHeroLine>();

		UpdatePlayButton();
	}
	
	public void UpdatePlayButton()
	{
		if(LevelSelect.heroRunners <= 0)
		{
			texture.enabled = false;
			col.enabled = false;
		}
		else
		{
			// heroRunners counts from 1, so hero 1 maps to heroesBut[0], following the child order
			// found at Start.
			if(heroesBut[LevelSelect.heroRunners-1].locked)
			{
				texture.enabled = false;
				col.enabled = false;
			}
			else
			{
				texture.enabled = true;
				col.enabled = true;
			}
		}
	}
}
