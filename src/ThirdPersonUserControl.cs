/*
 * Turns player input into character movement on each physics step. Update latches an action flag
 * from the keyboard or mouse, and joystick events can latch it too. FixedUpdate reads the
 * cross-platform axes, removes the dead zone, builds a camera-, character- or world-relative move
 * vector and passes it to ThirdPersonCharacter together with the action, then clears the flag.
 * Static events from other components decide whether input is accepted, whether the player is
 * alive, whether it is clinging and which control layout applies.
 */
#pragma warning disable 618, 612

using System;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine;

[RequireComponent(typeof (ThirdPersonCharacter))]
[RequireComponent(typeof(FindObstacles))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Footsteps))]
[RequireComponent(typeof(IKControl))]
[RequireComponent(typeof(CapsuleController))]

public class ThirdPersonUserControl : MonoBehaviour
{
    private ThirdPersonCharacter m_Character; // A reference to the ThirdPersonCharacter on the object

    public Transform m_Cam; // A reference to the main camera in the scenes transform
    private Vector3 m_CamForward; // The current forward direction of the camera
    private Vector3 m_Move;
    /// <summary>
    /// One-shot action request, set by Update or Active_Action and reset at the end of every
    /// FixedUpdate that gets past the Controlable check.
    /// </summary>
    public bool m_Action;

    private bool m_crouch;
	private bool m_slow;
	private bool Active;
    private bool isMoving;

	public bool isAlternativeMove;

	public bool isCamMove;

	public float deadZone;
	public float ratio_H_to_V;

    [HideInInspector]
	public float h;
	[HideInInspector]
	public float v;

	/// <summary>
	/// Read from the ControlOption preference; the value 1 drops the horizontal axis from
	/// camera-relative movement.
	/// </summary>
	private int controlType;

	enum ControlState
	{
		Camera,
		Character
	}

	/// <summary>
	/// Camera makes movement camera-relative; Character makes it follow the character's own axes
	/// and is set while the player clings.
	/// </summary>
	private ControlState _controlState;

	public delegate void MoveV_Event();
	public static event MoveV_Event MoveV = delegate {};

	public delegate void PlayerMoveEvent(int state);
	public static event PlayerMoveEvent PlayerMove = delegate {};

	public delegate void PlayerStopEvent();
	public static event PlayerStopEvent PlayerStop = delegate {};

	string Helper_1_name = "Helper_1";

	private void Subscribe()
	{
		ThirdPersonCharacter.DeadOrAlive += ChangeAliveStatus;
		Joystick2.ActionChecking += Active_Action;
		GlobalControllerFR.CheckControlType += ChangeControlType;
		FREERUN_GAME.ResurrectCheck += Resurrect;
		FindObstacles.ChangeCling += FindObstacles_ChangeCling;
        ThirdPersonCharacter.ClimbInfoSender += FindObstacles_ChangeCling;
        GlobalControllerFR.Controlable += ChangeControlable;
	}

    void FindObstacles_ChangeCling(Character.Identification ident, bool cling)
    {
        if(ident==Character.Identification.Player)
        _controlState=cling? ControlState.Character:ControlState.Camera;
    }

	private void UnSubscribe()
	{
		ThirdPersonCharacter.DeadOrAlive -= ChangeAliveStatus;
		Joystick2.ActionChecking -= Active_Action;
		GlobalControllerFR.CheckControlType -= ChangeControlType;
        FREERUN_GAME.ResurrectCheck-=Resurrect;
		FindObstacles.ChangeCling -= FindObstacles_ChangeCling;
        ThirdPersonCharacter.ClimbInfoSender -= FindObstacles_ChangeCling;
        GlobalControllerFR.Controlable-=ChangeControlable;
	}

	void OnEnable()
	{
		Subscribe();
	}

	void OnDisable()
	{
		UnSubscribe();
	}

    public void Resurrect()
    {
		Active=true;
    }

    void Start()
    {
        Active=true;
        // get the transform of the main camera
        if (m_Cam == null)
        {
            if (Camera.main != null)
            {
                m_Cam = Camera.main.transform;
            }
            else
            {
                Debug.LogWarning(
                    "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.", gameObject);
            }
        }
        
        m_Character = GetComponent<ThirdPersonCharacter>();
		ChangeControlType();
	}

	void ChangeControlType()
	{
		controlType = PlayerPrefsHelper.GetInt("ControlOption");
	}

	void Update()
	{
		if(GlobalControllerFR.Instance.State==GlobalControllerFR.GlobalControllerFRState.Normal)
		{
			// Keyboard and mouse actions work only in the Normal state. The flag is consumed
			// by the next FixedUpdate.
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
				m_Action = true;
			}
		}
	}

	void Active_Action(float _horizontal, float _vertical)
	{
		// Latches an action only when both reported axes lie inside the dead zone, that is, when
		// the stick is near its centre.
		if(Math.Abs(_horizontal)<deadZone && Math.Abs(_vertical)<deadZone)
		m_Action = true;
	}

    // Fixed update is called in sync with physics
    private void FixedUpdate()
    {
        // Controlable starts false, so the character gets zero movement until GlobalControllerFR
        // reports it controllable; this path leaves m_Action set for a later step.
        if (!Controlable)
        {
            m_Character.Move(Vector3.zero, m_crouch, false, m_slow);
            return;
        }
        h = CrossPlatformInputManager.GetAxis("Horizontal");
        v = CrossPlatformInputManager.GetAxis("Vertical");

        if (Mathf.Abs(h) < deadZone)
        {
            h = 0;
        }
        else
        {
            // Removes the dead zone and rescales, since 1 + d/(1-d) equals 1/(1-d), so the range
            // deadZone..1 maps to 0..1; deadZone must stay below 1. With deadZone 0.2 and h 0.6:
            // (0.6 - 0.2) * 1.25 = 0.5.
            h = (h - Mathf.Sign(h) * deadZone) * (1 + deadZone / (1 - deadZone));
            // Squares the horizontal axis and keeps its sign, so small turns are softened (0.5
            // becomes 0.25); the vertical axis stays linear.
            h = h * Mathf.Abs(h);
        }

        if (Mathf.Abs(v) < deadZone)
        {
            v = 0;
        }
        else
        {
            v = (v - Mathf.Sign(v) * deadZone) * (1 + deadZone / (1 - deadZone));
        }

        // Receives the already rescaled values and compares them with deadZone again, so input
        // only slightly past the dead zone still counts as stopped.
        MovingActivator(h, v);

        if (!isAlternativeMove)
        {

            // calculate move direction to pass to character
            if (m_Cam != null)
            {
                // calculate camera relative direction to move:
                    	if (_controlState==ControlState.Camera)
    				{
                    // Zeroes the y component of the camera's forward vector and normalizes it, so
                    // the speed does not depend on the camera's pitch.
                    m_CamForward = Vector3.Scale(m_Cam.forward, s_v3_101).normalized;
                    if (controlType == 1)
                    {
                     m_Move = v * m_CamForward;
                }
                else
                {
                        m_Move = v * m_CamForward + h * m_Cam.right;
                    }
                }
                else
                {
                    m_Move = v * transform.forward + h * transform.right;
                }
            }
            else
            {
                // we use world-relative directions in the case of no main camera
                m_Move = v * Vector3.forward + h * Vector3.right;
            }
        }

        if (Input.GetKey(KeyCode.LeftShift))
        {
            // Holding Left Shift halves m_Move; the alternative-move path ignores this because it
            // uses h and v directly.
            m_Move *= 0.5f;
        }
// pass all parameters to the character control script

if(Active)
{
			// AlternativeMove gets the axes, with h negated, plus the dead-zone and ratio
			// settings, and works out the direction itself; it runs only when a camera is
			// assigned.
			if(isAlternativeMove && m_Cam)
		m_Character.AlternativeMove(-h, v, ratio_H_to_V, deadZone, m_crouch, m_Action, m_slow, m_Cam);
		else
		        m_Character.Move(m_Move, m_crouch, m_Action, m_slow);
		}
        m_Action = false;
    }

		void ChangeAliveStatus(Character.Identification ident, bool dead, Transform rig)
    {
        if(ident==Character.Identification.Player)
		Active=!dead;
    }

	void MovingActivator(float _h, float _v)
	{
        // Fires PlayerStop or PlayerMove(0) only when the moving state changes, not on every step.
        if (Mathf.Abs(_h) < deadZone && Mathf.Abs(_v) < deadZone)
        {
            if (isMoving)
            {
                isMoving=false;   
                PlayerStop();
            }
        }
        else {
        if(isMoving==false)
        {
            isMoving=true;
		        PlayerMove(0);
        }

        }
	}
	bool Controlable;
	void ChangeControlable(bool _controlable)
	{
	Controlable=_controlable;
	}

    static Vector3 s_v3_101 = new Vector3(1,0,1);
}
