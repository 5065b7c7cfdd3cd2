/*
 * Pops up floating "+score" labels over the ragdoll's screen position in the ragdoll scene. It
 * cycles through a fixed pool of label objects so several can animate at once. Awake caches each
 * pool slot's Text and tween components into parallel arrays, which must be at least as long as
 * scoreTransform. ShowScore places the next slot, restarts its fade, scale and movement tweens
 * with durations set by RandomSpeed, advances the slot index and refreshes the total text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BonesDamage : MonoBehaviour {

	//static instance
	public static BonesDamage instance;

	//camera
	public Camera camera;
	
	//player
	public Transform playerTransform; 

	//score
	public Transform[] scoreTransform; 
	public Text[] scoreText; 
	public int scoreNow;
	public int scoreTextNumber;
	public TweenAlphaCanvas[] scoreAlpha;
	public TweenScale[] scoreScale;
	public TweenPosition[] scorePosition;
	Vector3 fromPosition;
	Vector3 toPosition = new Vector3(50,150,0);
	
	public Text totalScoreText;

	Color colorGreen;
	Color colorOrange;

	//awake
	void Awake(){
		colorGreen = Color.green;
		colorOrange = Color.red;
		// In any other scene the object removes itself; Destroy is deferred, so the rest of Awake
		// still runs this frame.
		if (SceneManager.GetActiveScene().name != "game_ragdoll") {
				Destroy(gameObject);
		}
		instance = this;
		for ( int i = 0; i < scoreTransform.Length; i++ ) {
			scoreText[i] = scoreTransform[i].GetComponent<Text>();
			scoreAlpha[i] = scoreTransform[i].GetComponent<TweenAlphaCanvas>();
			scoreScale[i] = scoreTransform[i].GetComponent<TweenScale>();
			scorePosition[i] = scoreTransform[i].GetComponent<TweenPosition>();
			scoreText[i].text = string.Empty;
		}
	}
	
	//start
	void Start () {
		if ( !playerTransform ) {
			playerTransform = GameObject.Find("hips").GetComponent<Transform>();
		}
	}
	
	//fixed update
	void FixedUpdate () {
	}
	
	//показать очки
	public void ShowScore(int score) {
		scoreTransform[scoreTextNumber].position = camera.WorldToScreenPoint(playerTransform.position); 
		scoreNow = score;

		scoreText[scoreTextNumber].text = "+" + score;

		scoreAlpha[scoreTextNumber].ResetToBeginning();
		scoreAlpha[scoreTextNumber].enabled = true;
		
		scoreScale[scoreTextNumber].ResetToBeginning();
		scoreScale[scoreTextNumber].enabled = true;
		
	

		// The start point is the label's local position jittered by up to 100 horizontally and 50
		// vertically; z stays at its default 0.
		fromPosition.x = scoreTransform[scoreTextNumber].localPosition.x + Random.Range(-100,100);
		fromPosition.y = scoreTransform[scoreTextNumber].localPosition.y + Random.Range(-50,50);
		
		RandomSpeed();
		scorePosition[scoreTextNumber].from = fromPosition;
		scorePosition[scoreTextNumber].to = toPosition;
	
		scorePosition[scoreTextNumber].ResetToBeginning();
		scorePosition[scoreTextNumber].enabled = true;
		
		// Round-robin over the pool: with three slots the index goes 0, 1, 2, 0, so the fourth
		// call reuses and restarts the first label.
		if (scoreTextNumber < scoreTransform.Length - 1) {
			scoreTextNumber++;
		}
		else {
			scoreTextNumber = 0;
		}
		totalScoreText.text = string.Empty + GenerateRagdoll.currentScore;
	}
	
	private void RandomSpeed()  {
		// Scores from 11 to 49 or above 50 keep whatever movement duration this slot had from its
		// previous use; fade and scale are then synced to it.
		if (scoreNow < 10) {
			scorePosition[scoreTextNumber].duration = Random.Range(1f, 1.5f);
			
		}
		else if (scoreNow == 10) {
			scorePosition[scoreTextNumber].duration = 1.5f;
			
		}
		else if (scoreNow == 50) {
			scorePosition[scoreTextNumber].duration = 3f;
				
		}
		
		scoreAlpha[scoreTextNumber].duration = scorePosition[scoreTextNumber].duration;
		scoreScale[scoreTextNumber].duration = scorePosition[scoreTextNumber].duration;
	}
}
