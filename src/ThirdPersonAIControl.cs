using UnityEngine;

/// <summary>
/// An enemy runner: runs through its ThirdPersonCharacter to currentWayPoint. Reaching it, the
/// WayPoint (or the tutorial) hands over the next point with its speed, action and acceleration.
/// </summary>
[RequireComponent(typeof(ThirdPersonCharacter))]
public class ThirdPersonAIControl : MonoBehaviour
{
    public delegate void IgnoreAllWayPointsEvent();
    /// <summary>
    /// Raised when a point hands over no next point: the path ends and the enemy stops.
    /// </summary>
    public static event IgnoreAllWayPointsEvent IgnoreAllWayPoints = delegate { };

    public Transform currentWayPoint;

    private ThirdPersonCharacter m_Character;
    private float forward = 1f;
    private bool action;
    // Without acceleration the enemy only jogs (a slow move).
    private bool isAcceleration = true;
    // Like the player, the enemy runs only while the game gives control.
    private bool Controlable;

    void Awake()
    {
        m_Character = GetComponent<ThirdPersonCharacter>();
    }

    void OnEnable()
    {
        WayPoint.ActivateNextWayPoint += NextWayPoint;
        FREERUN_TUTOR.ActivateNextWayPoint += NextWayPoint;
        GlobalControllerFR.Controlable += ChangeControlable;
    }

    void OnDisable()
    {
        WayPoint.ActivateNextWayPoint -= NextWayPoint;
        FREERUN_TUTOR.ActivateNextWayPoint -= NextWayPoint;
        GlobalControllerFR.Controlable -= ChangeControlable;
    }

    void FixedUpdate()
    {
        if (!Controlable || !currentWayPoint)
        {
            m_Character.Move(Vector3.zero, false, false, false);
            return;
        }
        Vector3 direction = Vector3.Scale(currentWayPoint.position - transform.position, new Vector3(1, 0, 1)).normalized;
        m_Character.Move(direction * forward, false, action, !isAcceleration);
        // The action asked by a point is played once.
        action = false;
    }

    void NextWayPoint(Transform nextWaypoint, float _forward, bool _noAction, bool _isAcceleration)
    {
        currentWayPoint = nextWaypoint;
        forward = _forward;
        action = !_noAction;
        isAcceleration = _isAcceleration;
        if (!nextWaypoint)
            IgnoreAllWayPoints();
    }

    void ChangeControlable(bool _controlable)
    {
        Controlable = _controlable;
    }
}
