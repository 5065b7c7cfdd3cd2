/*
 * Each physics step picks which projector to show, based on CollideControl.death and the game
 * mode. While alive, only the shadow projector is on. On death outside Ragdoll mode, only the
 * death projector is on. On death in Ragdoll mode, neither is on.
 */
using UnityEngine;

public class ProjectorOff : MonoBehaviour
{
	public GameObject deathProjector;
	private Projector shadProj;
	private Projector deathProj;	
	
	void Start ()
	{
		shadProj = gameObject.GetComponent<Projector>();
		shadProj.enabled = true;

		deathProj = deathProjector.GetComponent<Projector>();
	}

	void FixedUpdate()
	{
			if(CollideControl.death == true)//if death
			{
				if(GAME_CONTROLLER.GameMode != "Ragdoll")
				{
					shadProj.enabled = false;
					deathProj.enabled = true;
				}
				else
				{
					shadProj.enabled = false;
					deathProj.enabled = false;
				}
			}
			else
			{
				shadProj.enabled = true;
				deathProj.enabled = false;
			}
	}
}
