using UnityEngine;

/// <summary>
/// The runner's mover, shared by the player and the enemies (told apart by identification). Move
/// turns the body toward the requested direction and sets the animator's movement parameters; each
/// physics step the body runs along its facing at the animator's "Forward", as root motion would,
/// stands on the ground found by a downward ray and dies on a landing faster than DeathVelocity.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
public class ThirdPersonCharacter : MonoBehaviour
{
    public Character.Identification identification;
    // The rig's first child (the hips) is what cameras and score popups follow.
    public Transform m_Rig;

    [SerializeField] float m_MoveSpeed = 6f;
    [SerializeField] float m_TurnSpeed = 10f;
    [SerializeField] float m_GroundCheckDistance = 0.1f;
    // Downward speed at landing above which the character dies.
    public float DeathVelocity = 20f;
    [SerializeField] float m_LeapOfFaithHeight = 10f;

    Rigidbody m_Rigidbody;
    Animator m_Animator;
    float m_ForwardMultiply = 1f;
    bool m_IsGrounded = true;
    bool m_Crouching;
    bool m_Dead;
    float m_FallStartY;

    public delegate void DeadOrAliveEvent(Character.Identification ident, bool dead, Transform rig);
    public static event DeadOrAliveEvent DeadOrAlive = delegate { };

    public delegate void ClimbInfoEvent(Character.Identification ident, bool climb);
    public static event ClimbInfoEvent ClimbInfoSender = delegate { };

    public delegate void LeapOfFaithEvent();
    public static event LeapOfFaithEvent LeapOfFaith = delegate { };

    /// <summary>
    /// 0 run, 1 jump, 2 dive, 3 slide, 4 slide in jump, 5 dive in jump, 6 hanging (no gravity),
    /// 7 climbing: the shapes CapsuleController gives the capsule.
    /// </summary>
    public delegate void ActionStateEvent(Character.Identification ident, int state);
    public static event ActionStateEvent ActionStateChanged = delegate { };

    public delegate void CrouchingEvent(Character.Identification ident, bool crouching);
    public static event CrouchingEvent CrouchingChanged = delegate { };

    void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        StateEvent.ClimbChanged += ClimbChanged;
        ActionEvents.PlayerAction += ActionChanged;
        FREERUN_GAME.ResurrectCheck += Resurrect;
    }

    void OnDisable()
    {
        StateEvent.ClimbChanged -= ClimbChanged;
        ActionEvents.PlayerAction -= ActionChanged;
        FREERUN_GAME.ResurrectCheck -= Resurrect;
    }

    /// <summary>
    /// move is in world space; longer than 1 is cut to 1. slow halves the run.
    /// </summary>
    public void Move(Vector3 move, bool crouch, bool action, bool slow)
    {
        if (m_Dead)
            return;
        if (move.magnitude > 1f)
            move.Normalize();

        float turn = Mathf.Atan2(Vector3.Dot(move, transform.right), Vector3.Dot(move, transform.forward));
        Vector3 flat = new Vector3(move.x, 0f, move.z);
        if (flat.magnitude > 0f)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(flat), Time.deltaTime * m_TurnSpeed);

        if (crouch != m_Crouching)
        {
            m_Crouching = crouch;
            CrouchingChanged(identification, crouch);
        }

        m_Animator.SetFloat("Forward", slow ? move.magnitude * 0.5f : move.magnitude);
        m_Animator.SetFloat("Turn", turn);
        m_Animator.SetBool("Crouch", crouch);
        // Only set here; the action states clear it through StateEvent.
        if (action)
            m_Animator.SetBool("Action", true);
    }

    /// <summary>
    /// Stick control relative to the camera, the side weighted by ratioHV. h arrives negated from
    /// ThirdPersonUserControl, hence the minus.
    /// </summary>
    public void AlternativeMove(float h, float v, float ratioHV, float deadZone, bool crouch, bool action, bool slow, Transform cam)
    {
        if (Mathf.Abs(h) < deadZone) h = 0;
        if (Mathf.Abs(v) < deadZone) v = 0;
        Vector3 camForward = Vector3.Scale(cam.forward, new Vector3(1, 0, 1)).normalized;
        Move(v * camForward - h * ratioHV * cam.right, crouch, action, slow);
    }

    // Each tap on the "v2" controllers' screen (AddEvent) speeds the run up a little more.
    public void IncrementForwardMultiply(float coef)
    {
        m_ForwardMultiply += coef;
    }

    void FixedUpdate()
    {
        Vector3 velocity = m_Dead ? Vector3.zero : transform.forward * (m_Animator.GetFloat("Forward") * m_MoveSpeed * m_ForwardMultiply);
        velocity.y = m_Rigidbody.velocity.y;
        // Kept from the last airborne step, so at landing it holds the landing speed.
        if (!m_IsGrounded)
            m_Animator.SetFloat("SpeedY", velocity.y);

        // The ray starts half a unit above the feet and reaches as far as this step falls, so the
        // body cannot drop through thin ground.
        RaycastHit hit;
        bool grounded = false;
        if (velocity.y <= 0f && Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out hit,
            0.5f + m_GroundCheckDistance - velocity.y * Time.deltaTime, -1, QueryTriggerInteraction.Ignore))
        {
            grounded = true;
            transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
            if (!m_IsGrounded)
                Land(-velocity.y, m_FallStartY - hit.point.y);
            velocity.y = 0f;
        }
        else
        {
            // Highest point of the flight, so a jump up before the drop counts in the fall height.
            m_FallStartY = m_IsGrounded ? transform.position.y : Mathf.Max(m_FallStartY, transform.position.y);
        }
        m_IsGrounded = grounded;
        m_Animator.SetBool("Flying", !grounded);
        m_Rigidbody.velocity = m_Dead ? new Vector3(0f, velocity.y, 0f) : velocity;
    }

    void Land(float speed, float height)
    {
        if (m_Dead)
            return;
        if (speed > DeathVelocity)
        {
            m_Dead = true;
            m_Animator.SetFloat("Forward", 0f);
            DeadOrAlive(identification, true, m_Rig);
        }
        else if (height >= m_LeapOfFaithHeight && identification == Character.Identification.Player)
        {
            LeapOfFaith();
        }
    }

    // The checkpoint controller puts the body back in place; here it only gets control again.
    void Resurrect()
    {
        m_Dead = false;
        m_Rigidbody.velocity = Vector3.zero;
    }

    void ClimbChanged(Animator animator, bool climb)
    {
        if (animator.GetInstanceID() != m_Animator.GetInstanceID())
            return;
        m_Animator.SetBool("Climb", climb);
        ClimbInfoSender(identification, climb);
        ActionStateChanged(identification, climb ? 7 : 0);
    }

    void ActionChanged(Animator animator, ActionEvents.Actions action)
    {
        if (animator.GetInstanceID() != m_Animator.GetInstanceID())
            return;
        int state;
        switch (action)
        {
            case ActionEvents.Actions.Jump:
            case ActionEvents.Actions.JumpTrick0:
            case ActionEvents.Actions.JumpTrick1:
            case ActionEvents.Actions.JumpTrick2:
            case ActionEvents.Actions.JumpOnTheSpot:
            case ActionEvents.Actions.Flip:
                state = 1;
                break;
            case ActionEvents.Actions.Dive:
                state = m_IsGrounded ? 2 : 5;
                break;
            case ActionEvents.Actions.Slide:
                state = m_IsGrounded ? 3 : 4;
                break;
            case ActionEvents.Actions.Cling:
                state = 6;
                break;
            // Climbing is reported by ClimbChanged.
            case ActionEvents.Actions.Climb:
                return;
            default:
                state = 0;
                break;
        }
        ActionStateChanged(identification, state);
    }
}
