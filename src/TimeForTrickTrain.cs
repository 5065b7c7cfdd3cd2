/*
 * When a collider tagged "fall" enters this trigger and the hero is not dead, raises the static
 * ScoreChange event and plays "points". The event starts as an empty lambda, so raising it needs
 * no subscriber.
 */
using UnityEngine;

public class TimeForTrickTrain : MonoBehaviour
{
    public delegate void ScoreUpEvent();
    public static event ScoreUpEvent ScoreChange = () => { };

    // Use this for initialization
    void Start()
    {

    }

    public void ScoreUp()
    {
        ScoreChange();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "fall" && CollideControl.death == false)
        {
            ScoreUp();
            SoundPlayer.Instance.Play("points", 1);
        }
    }
}
