/*
 * Each physics step, shows race standing on an NGUI label and hero icon. When the hero's score
 * beats the enemy's, or the enemy has none, the label fades to white, the second scale and color
 * tweens stop and the good icon shows. Otherwise the bad icon shows and both tweens run, their
 * duration shrinking as the enemy's dist nears Distance.
 */
using UnityEngine;

public class TimerColor : MonoBehaviour
{
    private Color whiteTimer;

    private Color redTimer;

    private UILabel label;

    private Vector3 pulseScale;

    private Vector3 normalScale;

    [Header("Icons Hero")]
    public UITexture icon_hero;

    public Texture icon_good;

    public Texture icon_bad;

    private TweenScale tween;

    private TweenColor colorTw;

    // Use this for initialization
    void Start()
    {
        whiteTimer = Color.white;
        redTimer = Color.red;

        label = gameObject.GetComponent<UILabel>();

        normalScale = new Vector3(1f, 1f, 1f);

        pulseScale = new Vector3(1.1f, 1.1f, 1.1f);

        // Takes the second TweenScale and TweenColor, so at least two of each must be attached.
        tween = gameObject.GetComponents<TweenScale>()[1];
        colorTw = gameObject.GetComponents<TweenColor>()[1];
    }

    void FixedUpdate()
    {

        if (NewBehaviourScript.Scores > EnemyControl.Scores || EnemyControl.Scores == 0)
        {
            label.color = Color.Lerp(label.color,whiteTimer, Time.deltaTime * 3);

            if(tween.enabled){
                tween.enabled = false;
                icon_hero.mainTexture = icon_good;
            }
            if(colorTw.enabled){
                colorTw.enabled = false;
            }
        }
        else
        {
            // Durations update only while 1 minus dist over Distance is at least 0.1, so they
            // never drop below 0.1. For example, dist 30 of 40 gives 0.25 with a 0.125 delay.
            if ((1 - EnemyControl.dist / GAME_CONTROLLER.Distance) >= 0.1)
            {
                tween.duration = 1 - EnemyControl.dist / GAME_CONTROLLER.Distance;
                tween.delay = tween.duration / 2f;

                colorTw.duration = 1 - EnemyControl.dist / GAME_CONTROLLER.Distance;
            }

            if (tween.enabled == false)
            {
                icon_hero.mainTexture = icon_bad;

                tween.ResetToBeginning();
                tween.enabled = true;
                tween.Play();
            }
            if (colorTw.enabled == false)
            {
                colorTw.ResetToBeginning();

                colorTw.enabled = true;
                colorTw.Play();
            }
        }
    }
}
