/*
 * Tints a lane hint arrow by tweening its material colour. The arrow's name is its lane number. At
 * start it decides whether the lane is one to avoid by comparing the saved "Select" value with the
 * block's jumpAble threshold for that lane, then subscribes to settings, warning, strafe, fall and
 * respawn events. Hint visibility is carried in the alpha of the colour fields, which Change sets
 * from the "Line" setting. WarningColor picks the colour the arrow tweens to from the hero's lane,
 * its distance and the warning flag.
 */
using UnityEngine;

public class ArrowColor : MonoBehaviour
{
    private int number;
    public Material mat;
    private Color greenArr;
    private Color redArr;
    private Color whiteArr;
    private Color trans;
    private Vector3 bigScale;
    private Vector3 smallScale;
    private Color warningColor;
    private Color notwarningColor;
    private Color darkgreenArr;
    private Transform _transform;
    private Transform hero;
    private bool death;
    private bool warning;
    private TweenColor tweencolor;
    private TweenScale tweenscale;
    private bool avoid;

    void CheckAvoidBlock()
    {
        // The name must parse as an integer from 1 up to the jumpAble length, because it indexes
        // jumpAble[number - 1]; lane 2 reads jumpAble[1].
        number = int.Parse(gameObject.name);
        // GameType 1 takes thresholds from the DestroyTrainBlock on the grandparent; other game
        // types take them from DestroyBlock.
        if (GAME_CONTROLLER.GameType != 1)
        {
            if (PlayerPrefs.GetFloat("Select") >= transform.parent.parent.GetComponent<DestroyBlock>().jumpAble[number - 1])
                avoid = false;
            else
                avoid = true;
        }
        else
        {
            if (PlayerPrefs.GetFloat("Select") >= transform.parent.parent.GetComponent<DestroyTrainBlock>().jumpAble[number - 1])
                avoid = false;
            else
                avoid = true;
        }

    }
    void Subscribe()
    {
        SettingsPanel.HintChanged += new SettingsPanel.ChangeSettingsEvent(Change);
        // Avoided arrows follow only hint-setting changes and skip the lane, warning, fall and
        // respawn events.
        if (!avoid)
        {
            DestroyBlock.WarningChanged += new DestroyBlock.WarningEvent(WarningColor);
            DestroyTrainBlock.WarningChanged += new DestroyTrainBlock.WarningEvent(WarningColor);
            NewBehaviourScript.StrafeChanged += new NewBehaviourScript.StrafeEvent(WarningColor);
            Collisions.HeroFall += new Collisions.HeroFallEvent(IfDeath);
            CollideControl.HeroRespawn += new CollideControl.RespawnEvent(IfRespawn);
            fall_level_2.HeroFall += new fall_level_2.HeroFallEvent(IfDeath); 
        }
    }

    void UnSubscribe()
    {
        SettingsPanel.HintChanged -= new SettingsPanel.ChangeSettingsEvent(Change);
        // avoid does not change after Start, so the same handlers are removed as were added. A new
        // delegate built from the same method matches the earlier one for removal.
        if (!avoid)
        {
            DestroyBlock.WarningChanged -= new DestroyBlock.WarningEvent(WarningColor);
            DestroyTrainBlock.WarningChanged -= new DestroyTrainBlock.WarningEvent(WarningColor);
            NewBehaviourScript.StrafeChanged -= new NewBehaviourScript.StrafeEvent(WarningColor);
            Collisions.HeroFall -= new Collisions.HeroFallEvent(IfDeath);
            CollideControl.HeroRespawn -= new CollideControl.RespawnEvent(IfRespawn);
            fall_level_2.HeroFall -= new fall_level_2.HeroFallEvent(IfDeath);
        }
    }

    void Start()
    {
        CheckAvoidBlock();
        
        Subscribe();
        tweencolor = gameObject.GetComponent<TweenColor>();
        tweenscale = gameObject.GetComponent<TweenScale>();
        // Reading material gives this renderer its own material instance, so colour changes do not
        // spread to other arrows.
        mat = GetComponent<MeshRenderer>().material;
        _transform = transform;
        hero = NewBehaviourScript.instance.transform;
        bigScale = _transform.localScale * 1.2f;
        smallScale = _transform.localScale * 0.9f;
        darkgreenArr = GAME_CONTROLLER.instance.deactiveColor;
        darkgreenArr.a = 0.2f;
        greenArr = Color.green;
        greenArr.a = 0.5f;
        redArr = Color.red;
        redArr.a = 0.5f;
        whiteArr = Color.white;
        whiteArr.a = 0.2f;
        trans = Color.white;
        trans.a = 0.0f;
        // warningColor and notwarningColor copy red and green at half alpha before the other
        // colours' alphas are zeroed, so the arrow starts invisible.
        warningColor = redArr;
        notwarningColor = greenArr;

        greenArr.a = 0.0f;
        whiteArr.a = 0.0f;
        darkgreenArr.a = 0.0f;
        mat.color = darkgreenArr;

        // After half a second, Change() applies the hint setting to the alphas without tweening,
        // and WarningColor() then starts the tween to the chosen colour.
        float timer = 0.5f;
        Invoke("Change", timer);
        Invoke("WarningColor", timer);
    }
    void Change()
    {
        // A "Line" value of 0 hides hints by zeroing every alpha; any other value restores the
        // visible alphas.
        if (PlayerPrefs.GetInt("Line") == 0)
        {
            greenArr.a = 0.0f;
            whiteArr.a = 0.0f;
            darkgreenArr.a = 0.0f;
            warningColor.a = 0.0f;
            notwarningColor.a = 0.0f;
            warning = false;
        }
        else
        {
            greenArr.a = 0.5f;
            whiteArr.a = 0.2f;
            darkgreenArr.a = 0.3f;
            warningColor.a = 0.5f;
            notwarningColor.a = 0.5f;
            warning = true;

        }
    }

    /// <summary>
    /// Applies the same alpha rules, but from the event's state, then tweens so the change shows at
    /// once. At this point greenArr keeps the colour WarningColor last chose, with its alpha now
    /// 0.5 or 0.
    /// </summary>
    void Change(bool state)
    {
        if (state == false)
        {
            greenArr.a = 0.0f;
            whiteArr.a = 0.0f;
            darkgreenArr.a = 0.0f;
            warningColor.a = 0.0f;
            notwarningColor.a = 0.0f;
            warning = false;
        }
        else
        {
            greenArr.a = 0.5f;
            whiteArr.a = 0.2f;
            darkgreenArr.a = 0.3f;
            warningColor.a = 0.5f;
            notwarningColor.a = 0.5f;
            warning = true;

        }
        if (tweencolor)
        {
            tweencolor.from = mat.color;
            tweencolor.to = greenArr;

            tweencolor.ResetToBeginning();
            tweencolor.enabled = true;
            tweencolor.PlayForward();
        }
    }

    void IfDeath(int deathcount)
    {
        death = true;
        // Passing false returns the hero's lane arrow to the non-warning colour after a fall.
        WarningColor(false);
    }

    void IfRespawn()
    {
        death = false;
    }

    void WarningColor()
    {
        // A non-avoided arrow turns notwarningColor on the hero's lane and darkgreenArr elsewhere;
        // an avoided arrow always takes warningColor.
        if (!avoid)
        {
            if (NewBehaviourScript.way == number)
            {
                greenArr = notwarningColor;
            }
            else
            {
                greenArr = darkgreenArr;
            }
            if (tweencolor)
            {
                tweencolor.from = mat.color;
                tweencolor.to = greenArr;

                tweencolor.ResetToBeginning();
                tweencolor.enabled = true;
                tweencolor.PlayForward();
            }
        }
        else
        {
            greenArr = warningColor;
            if (tweencolor)
            {
                tweencolor.from = mat.color;
                tweencolor.to = greenArr;

                tweencolor.ResetToBeginning();
                tweencolor.enabled = true;
                tweencolor.PlayForward();
            }
        }

    }

    /// <summary>
    /// The parameter hides the field of the same name. The arrow turns red only when it is on the
    /// hero's lane, less than 16 units ahead, and warning is true. For example, 10 ahead with true
    /// gives red, while 20 ahead gives green. An arrow behind the hero gives a negative difference,
    /// so it counts as near.
    /// </summary>
    void WarningColor(bool warning)
    {
        if (NewBehaviourScript.way == number)
        {
            if (_transform.position.z - hero.position.z < 16f)
            {
                if (warning)
                {
                    greenArr = warningColor;
                }
                else
                {
                    greenArr = notwarningColor;
                }
            }
            else
            {
                greenArr = notwarningColor;
            }
        }
        else
        {
            greenArr = darkgreenArr;
        }
        if (tweencolor)
        {
            // The tween starts from the current material colour, so changes blend instead of
            // jumping.
            tweencolor.from = mat.color;
            tweencolor.to = greenArr;

            tweencolor.ResetToBeginning();
            tweencolor.enabled = true;
            tweencolor.PlayForward();

        }

    }

    void OnDestroy()
    {
        // The static events hold references to this component, so its handlers must be removed
        // when it is destroyed.
        UnSubscribe();
    }
}
