/*
 * Plays a floating +1 label each time FREERUN_GAME raises a checkpoint event. Labels come from a
 * fixed pool used in turn: the next one is placed at the player's screen position, its fade and
 * scale tweens restart, and a one-second position tween carries it toward a corner point
 * recomputed from the screen size when graphics settings change. The latest instance is stored in
 * a static field.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CnControls;

public class CheckpointAnimation : MonoBehaviour
{
	public static CheckpointAnimation instance;

	public Camera globalCamera;
	public Transform playerTransform;

	Vector3 toPosition;
	Vector3 fromPosition;

	public int scoreNow;
	public int scoreTextNumber;

	public List<Transform> scoreTransform = new List<Transform> ();
	List<Text> scoreText = new List<Text>();
	List<TweenAlphaCanvas> scoreAlpha = new List<TweenAlphaCanvas>();
	List<TweenScale> scoreScale = new List<TweenScale>();
	List<TweenPosition> scorePosition = new List<TweenPosition>();

	List<GameObject> pointsSecond2 = new List<GameObject>();

	void Awake()
	{
		instance = this;
		NewPositionToFinish(0f);
		for (int i = 0; i < scoreTransform.Count; i++)
		{
			scoreText.Add (scoreTransform[i].GetComponent<Text>());
			scoreAlpha.Add (scoreTransform[i].GetComponent<TweenAlphaCanvas>());
			scoreScale.Add (scoreTransform[i].GetComponent<TweenScale>());
			scorePosition.Add (scoreTransform[i].GetComponent<TweenPosition>());
			scoreText[i].text = string.Empty;
		}
		// Subscribing in Awake and unsubscribing in OnDestroy keeps the labels reacting while the
		// object is disabled.
		Subscribe();
	}
	
	void NewPositionToFinish(float nenuzhnayPeremenaya)
	{
		// Example: at 1920x1080 the target is (-512, 252, 0).
		toPosition = new Vector3(Screen.width * -0.8f / 3, Screen.height * 0.7f / 3, 0);
	}

	void OnDestroy()
	{
		UnSubscribe();
	}

	void OnEnable()
	{
		
	}
	
	void OnDisable()
	{
		
	}

	void Subscribe()
	{
		GraphicSettings.ChangeGraphics += NewPositionToFinish;
		FREERUN_GAME.CheckpointCheck += ShowCheckpoint;
	}
	
	void UnSubscribe()
	{
		GraphicSettings.ChangeGraphics -= NewPositionToFinish;
		FREERUN_GAME.CheckpointCheck -= ShowCheckpoint;
	}
	
	void Start()
	{
		if (!playerTransform)
		{
			playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<ThirdPersonCharacter>().m_Rig.transform.GetChild(0);
		}
		if (!globalCamera)
		{
			globalCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		}
	}

	public void ShowCheckpoint()
	{
		scoreTransform[scoreTextNumber].position = globalCamera.WorldToScreenPoint(playerTransform.position);
		
		scoreText[scoreTextNumber].text = "+1";
		scoreAlpha[scoreTextNumber].ResetToBeginning();
		scoreAlpha[scoreTextNumber].enabled = true;
		scoreScale[scoreTextNumber].ResetToBeginning();
		scoreScale[scoreTextNumber].enabled = true;

		// Unity's integer Random.Range excludes the upper bound, so x jitters by -20 to 19 and y
		// by -10 to 9, while z stays 0.
		fromPosition.x = scoreTransform[scoreTextNumber].localPosition.x + Random.Range(-20, 20);
		fromPosition.y = scoreTransform[scoreTextNumber].localPosition.y + Random.Range(-10, 10);
		SetDuration();

		scorePosition[scoreTextNumber].from = fromPosition;
		scorePosition[scoreTextNumber].to = toPosition;
		scorePosition[scoreTextNumber].ResetToBeginning();
		scorePosition[scoreTextNumber].enabled = true;

		// With three labels the order is 0, 1, 2, 0, so a fourth checkpoint within one second
		// restarts the first label mid-flight.
		if (scoreTextNumber < scoreTransform.Count - 1) scoreTextNumber++;
		else scoreTextNumber = 0;
		
	}

	void SetDuration()
	{
		scorePosition[scoreTextNumber].duration = 1f;
		scoreAlpha[scoreTextNumber].duration = scorePosition[scoreTextNumber].duration;
		scoreScale[scoreTextNumber].duration = scorePosition[scoreTextNumber].duration;
	}
	
}
