/*
 * Awards trick points when a collider tagged "fall" enters this trigger beyond z -6 while the hero
 * is alive. Each award raises ScoreChange, adds bonusScore times coefficient to the shared score
 * and rewrites the score label. Start picks voice-line lists by mode and hero and caches the score
 * label; in Story mode it also caches the label's tweens and a bonus label with its tweens. On
 * each award the cached tweens replay, and every third counted phrase plays a random taunt or
 * praise line depending on whether the hero trails the enemy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Timefortrick : MonoBehaviour
{
    public delegate void ScoreUpEvent();
    public static event ScoreUpEvent ScoreChange = () => { };

    private GameObject temp;

    private Text label;

    private Text bonus;

    private bool hasScoreLabel;

    private TweenColorCanvas mainColor;

    private TweenScale mainScale;

    private TweenRotation mainRotation;

    private TweenScale bonusScale;

    private TweenAlphaCanvas bonusAlpha;

    private Text bonusLabel;

    private Transform enemyTrans;

    private float startPosZ = -6f;

    private int randNumber;

    public static float coefficient;

    private List<string> goodPhrases = new List<string>();
    private List<string> badPhrases = new List<string>();

    // Use this for initialization
    void Start()
    {
        // Static multiplier, reset to 1 each time this component starts.
        coefficient = 1;

        // Cached for the behind/ahead test, so EnemyControl.animator must already be set when this
        // runs.
        enemyTrans = EnemyControl.animator.gameObject.transform;

        // hasScoreLabel gates all scoring in OnTriggerEnter: without a "ScorePlayer" object no
        // points are added.
        if (GameObject.FindGameObjectWithTag("ScorePlayer") != null)
        {
            hasScoreLabel = true;
        }
        else
        {
            hasScoreLabel = false;
        }

		// Story mode and any hero other than 6 use six praise and six taunt clips. Hero 6 uses
		// santa clips: three praise and six taunt, with santa1 to santa3 in both lists.
		if (GAME_CONTROLLER.GameMode == "Story")
        {
            goodPhrases.Clear();
            goodPhrases.Add("awesome_rev");
            goodPhrases.Add("best_jump_ever_rev");
            goodPhrases.Add("best_trick_ever_rev");
            goodPhrases.Add("that_was_amazing_rev");
            goodPhrases.Add("that_was_sick_rev");
            goodPhrases.Add("unbelievable_rev");

            badPhrases.Clear();
            badPhrases.Add("i_dare_you2");
            badPhrases.Add("is_that_all_youve_got");
            badPhrases.Add("my_grandma_could_do_better");
            badPhrases.Add("my_grandma_could_do_better2");
            badPhrases.Add("not_even_close");
            badPhrases.Add("what_you_are_out_of_breath");
        }
        else
        {
			if (PlayerPrefs.GetInt("Heroes") != 6)
            {
                goodPhrases.Clear();
                goodPhrases.Add("awesome_rev");
                goodPhrases.Add("best_jump_ever_rev");
                goodPhrases.Add("best_trick_ever_rev");
                goodPhrases.Add("that_was_amazing_rev");
                goodPhrases.Add("that_was_sick_rev");
                goodPhrases.Add("unbelievable_rev");

                badPhrases.Clear();
                badPhrases.Add("i_dare_you2");
                badPhrases.Add("is_that_all_youve_got");
                badPhrases.Add("my_grandma_could_do_better");
                badPhrases.Add("my_grandma_could_do_better2");
                badPhrases.Add("not_even_close");
                badPhrases.Add("what_you_are_out_of_breath");
            }
            else
            {
                goodPhrases.Clear();
                goodPhrases.Add("santa1");
                goodPhrases.Add("santa2");
                goodPhrases.Add("santa3");

                badPhrases.Clear();
                badPhrases.Add("santa4");
                badPhrases.Add("santa5");
                badPhrases.Add("santa6");
                badPhrases.Add("santa1");
                badPhrases.Add("santa2");
                badPhrases.Add("santa3");
            }
        }

        if (GameObject.FindGameObjectWithTag("ScorePlayer") != null)
        {
			label = GameObject.FindGameObjectWithTag("ScorePlayer").GetComponent<Text>();

            // The tweens and bonus label are looked up only in Story mode. In other modes they
            // stay null, and the checks in OnTriggerEnter skip them.
            if (GAME_CONTROLLER.GameMode == "Story")
            {
                mainColor = label.GetComponent<TweenColorCanvas>();

                mainScale = label.GetComponent<TweenScale>();

                mainRotation = label.GetComponent<TweenRotation>();

                if (GameObject.FindGameObjectWithTag("ScorePlayerBonus"))
                {
                    bonus = GameObject.FindGameObjectWithTag("ScorePlayerBonus").GetComponent<Text>();

                    bonusLabel = bonus.GetComponent<Text>();

                    bonusAlpha = bonus.GetComponent<TweenAlphaCanvas>();

                    bonusScale = bonus.GetComponent<TweenScale>();
                }
            }
        }
    }

    public void ScoreUp()
    {
        ScoreChange();
        // For example, bonusScore 50 with coefficient 1.25 gives 62.5, which is truncated to add
        // 62.
        NewBehaviourScript.Scores += (int)(NewBehaviourScript.bonusScore * coefficient);
        label.text = "" + NewBehaviourScript.Scores;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders beyond z -6 count, and nothing scores after death.
        if (other.transform.position.z > startPosZ && other.gameObject.tag == "fall" && CollideControl.death == false)
        {
            if (hasScoreLabel)
            {
                ScoreUp();

                if (mainColor)
                {
                    mainColor.ResetToBeginning();
                    mainColor.Play();
                }

                if (mainScale)
                {
                    mainScale.ResetToBeginning();
                    mainScale.Play();
                }

                if (mainRotation)
                {
                    mainRotation.ResetToBeginning();
                    mainRotation.Play();
                }

                SoundPlayer.Instance.Play("points", 1);

                if (bonusLabel)
                {
                    // Shows the bonus two lines down with a plus sign, using the untruncated
                    // product, e.g. "+62.5".
                    bonusLabel.text = "\n\n+" + NewBehaviourScript.bonusScore * coefficient;
                }

                if (bonus)
                {
                    bonus.enabled = true;
                }

                if (bonusAlpha)
                {
                    bonusAlpha.ResetToBeginning();

                    bonusAlpha.PlayForward();
                }

                if (bonusScale)
                {
                    bonusScale.ResetToBeginning();

                    bonusScale.PlayForward();
                }

                if (EnemyControl.animator != null)
                {
                    // A voice line plays only once phraseCount reaches 3, then the count goes back
                    // to 0.
                    if (NewBehaviourScript.phraseCount >= 3)
                    {
                        // A hero z below the enemy's means the hero is behind, which picks a
                        // taunt; otherwise a praise line plays.
                        if (GAME_CONTROLLER.HeroTransform.position.z < enemyTrans.position.z)
                        {
                            // The int Random.Range excludes the upper bound, so the index stays
                            // within the list.
                            randNumber = Random.Range(0, badPhrases.Count);

                            SoundPlayer.Instance.Play(badPhrases[randNumber], 1f);
                        }
                        else
                        {
                            randNumber = Random.Range(0, goodPhrases.Count);
       
                            if (NewBehaviourScript.animator.GetCurrentAnimatorStateInfo(0).IsName("Slide"))
                            {
                                if (randNumber == 1)
                                {
                                    randNumber = 1;
                                }
                            }

                            SoundPlayer.Instance.Play(goodPhrases[randNumber], 1f);
                        }

                        NewBehaviourScript.phraseCount = 0;
                    }
                }
            }
        }
    }
}
