/*
 * On each enable, "Ragdoll" mode shows the ragdoll panel and starts all four tweens on its score
 * panel; other modes show the normal panel. Panels are only activated here, never hidden.
 */
using UnityEngine;

public class Switcher : MonoBehaviour
{

	public GameObject NormalPanel;

	public GameObject RagdollPanel;

	public GameObject RagdollScorePanel;

	void OnEnable ()
	{


		if (GAME_CONTROLLER.GameMode == "Ragdoll")
		{
			RagdollPanel.SetActive(true);
			RagdollScorePanel.GetComponent<TweenAlpha>().enabled = true;
			RagdollScorePanel.GetComponent<TweenPosition>().enabled = true;
			RagdollScorePanel.GetComponent<TweenRotation>().enabled = true;
			RagdollScorePanel.GetComponent<TweenScale>().enabled = true;
		}else{
			NormalPanel.SetActive(true);
		}
	}
}
