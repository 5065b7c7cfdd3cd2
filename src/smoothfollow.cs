/*
 * Follows the tagged Player each LateUpdate, easing toward a point above and behind it and facing
 * it. The ThirdPersonCharacter action event for this object's identification changes the easing
 * speed.
 */
using UnityEngine;

public class smoothfollow : MonoBehaviour
{
    Character.Identification identification;

    public float distanceAway;
    public float distanceUp;
    public float smooth;
    private float smoothOrig;
    GameObject hovercraft;
    Vector3 targetPosition;
    Transform follow;

    void Start()
    {
        InitIdentification();
        follow = GameObject.FindWithTag("Player").transform;
        smoothOrig = smooth;
    }

    void InitIdentification()
    {
        identification = GetComponent<ThirdPersonCharacter>().identification;
    }

    void LateUpdate()
    {
        this.targetPosition = follow.position + Vector3.up * distanceUp - follow.forward * distanceAway;

        // The factor is deltaTime * smooth: at 60 fps with smooth 5 it closes about 8% of the gap
        // each frame.
        transform.position = Vector3.Lerp(transform.position, this.targetPosition, Time.deltaTime * smooth);

        transform.LookAt(follow);
    }

    /// <summary>
    /// State 7 sets smooth to 80, which at 60 fps pushes the factor past 1, so the position jumps
    /// straight to the target. Other states restore the inspector value.
    /// </summary>
    void ChangeSmooth(Character.Identification ident, int state)
    {
        if (ident == identification)
        {
            switch (state)
            {
                case 7:
                    smooth = 80;
                    break;
                default:
                    smooth = smoothOrig;
                    break;
            }
        }
    }

    void Subscribe()
    {
        ThirdPersonCharacter.ActionStateChanged += ChangeSmooth;
    }

    void UnSubscribe()
    {
        ThirdPersonCharacter.ActionStateChanged -= ChangeSmooth;
    }

    void OnEnable()
    {
        Subscribe();
    }
    void OnDisable()
    {
        UnSubscribe();
    }
}
