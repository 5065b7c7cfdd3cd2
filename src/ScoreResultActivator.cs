/*
 * Drives the score results panel. On each enable it shows the run's score, replays the alpha,
 * scale and rotation tweens, and shows the restart button. With no saved name, a score above 48
 * opens the name-entry panel. With a saved name, beating NewBehaviourScript.oldScores shows the
 * new-record mark. EnterName and Ok store the typed name.
 */
using UnityEngine;

public class ScoreResultActivator : MonoBehaviour
{
	private TweenAlpha twAlpha;
	private TweenScale twScale;
	private TweenRotation twRotation;
	
	[Header("Scores Panel")]
	public UILabel starsResult;

	public GameObject restart;
	public GameObject newRec;
	
	[Header("Record Panel")]
	public GameObject recordPanel;
	public UILabel recordStarsResult;
	public UILabel playerName;
	public GameObject okButton;
	
	private int oldScores;
	
	void Awake()
	{
		twAlpha = gameObject.GetComponent<TweenAlpha>();
		twScale = gameObject.GetComponent<TweenScale>();
		twRotation = gameObject.GetComponent<TweenRotation>();

		recordPanel.SetActive(false);
		okButton.SetActive(true);
        newRec.SetActive(false);

        // This local copy is only logged. The record comparison below uses
        // NewBehaviourScript.oldScores instead.
        oldScores = PlayerPrefsHelper.GetInt("Record", 0);
	}


	
	void OnEnable()
	{
		Debug.Log ("ENABLE PANEL SCORE!!!");
		Debug.Log ("OLDSCORE = "+oldScores);
		
		if(!PlayerPrefsHelper.HasKey("YourName"))
		{
			// Example: a score of 49 opens the panel, but 48 does not.
			if(NewBehaviourScript.Scores > 48)
			{
				recordPanel.SetActive(true);
				recordStarsResult.text = string.Empty+NewBehaviourScript.Scores;
				newRec.SetActive(true);
			}
		}
		else
		{
			if(NewBehaviourScript.Scores > NewBehaviourScript.oldScores)
			{
					newRec.SetActive(true);
			}
		}

		starsResult.text = string.Empty+NewBehaviourScript.Scores;

		twAlpha.enabled = true;
		// Resetting before Play makes each tween restart from its start values every time the
		// panel opens.
		twAlpha.ResetToBeginning();
		twAlpha.Play();
		
		twScale.enabled = true;
		twScale.ResetToBeginning();
		twScale.Play();
		
		twRotation.enabled = true;
		twRotation.ResetToBeginning();
		twRotation.Play();
		
		restart.SetActive(true);
		
		
	}
	
	public void EnterName()
	{	
		// An empty name hides OK. Any other text is saved immediately and shows OK.
		if(playerName.text == string.Empty)
		{
		
			okButton.SetActive(false);
		}
		else
		{
			okButton.SetActive(true);
			
			PlayerPrefsHelper.SetString("YourName", playerName.text);
		}
	}
	
	public void Ok()
	{
		// An empty name is not saved, so the prompt comes back.
		if(playerName.text != string.Empty)
			PlayerPrefsHelper.SetString("YourName", playerName.text);
		recordPanel.SetActive(false);
		SoundPlayer.Instance.Play("click", 1f);
	}
}
