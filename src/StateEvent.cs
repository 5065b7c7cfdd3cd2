/*
 * A StateMachineBehaviour set up per animator state by inspector flags, turning state and
 * sub-state-machine entry and exit into writes of the animator's "Action" bool and raises of
 * static events, each carrying the animator. On state enter the checks run in a fixed order:
 * Action, action start, obstacle check, climb reset, jump-up, cling reset, fall on, cling start;
 * on exit: Action, fall off, cling exit, jump end. Entering a sub-state machine sets Action,
 * starts climbing and starts clinging.
 */
using UnityEngine;

public class StateEvent : StateMachineBehaviour {

    [Header("Set \"Action\"")]

    public bool Value;

    [Header("on State")]

    public bool Enter;
    /// <summary>
    /// Enter and Exit may both be set, writing Value at both ends of the state.
    /// </summary>
    public bool Exit;

    [Space]
	[Header("Need to Start Obstacle Checking?")]
	public bool obstacleChecking;

	/// <summary>
	/// Read only on sub-state-machine entry, not on plain state entry.
	/// </summary>
	[Header("Need to Start Climb?")]
    public bool startClimb;
    /// <summary>
    /// Sends ClimbChanged false on state entry only while the animator's "Climb" bool is true.
    /// </summary>
    [Header("Need to Reset Climb?")]
    public bool resetClimb;

    [Header("Need to Start Cling?")]
	public bool startCling;
    [Header("Need to Exit Cling?")]
    public bool exitCling;
    [Header("Need to Exit Jump?")]
    public bool exitJump;
    /// <summary>
    /// Sends ClingChanged false on state entry, before StartClingOnEnter, so a state with both
    /// flags ends with cling true.
    /// </summary>
    [Header("Need to Reset Cling?")]
    public bool resetCling;

    [Header("Start JumpUp?")]
    public bool jumpUp;
    /// <summary>
    /// Both jump flags may be set, raising StartJumpUp twice, first not running then running, each
    /// with the animator's "ObstacleHeight" float.
    /// </summary>
    [Header("Start JumpUp Running?")]
    public bool jumpUpRunning;

    /// <summary>
    /// One flag gives FallChanged true on enter and false on exit.
    /// </summary>
    [Header("Need to fall event?")]
    public bool fall;

    [Header("Need to Action ")]
    public bool startAction;
    
    // ========================== ОЧЕНЬ ИНТЕРЕСНАЯ ОСОБЕННОСТЬ - ИНИЦИАЛИЗАЦИЯ ВНУТРИ ЕВЕНТОВ ====================================

    public delegate void ObstCheckingEvent(Animator animator, bool isChecking);
    /// <summary>
    /// Every event starts with an empty delegate, so raising it without subscribers does not throw;
    /// being static, each one is shared by all StateEvent instances.
    /// </summary>
    public static event ObstCheckingEvent ObstacleChecking = delegate { };


    public delegate void ClimbEvent(Animator animator, bool climb);
    public static event ClimbEvent ClimbChanged = delegate { };

    public delegate void ClingEvent(Animator animator, bool cling);
    public static event ClingEvent ClingChanged = delegate { };
    public static event ClingEvent ClingChanged2 = delegate { };

    public delegate void JumpUpEvent(Animator animator, float obstHeight, bool running);
    public static event JumpUpEvent StartJumpUp = delegate { };

    public delegate void JumpUpEndEvent(Animator animator);
    public static event JumpUpEndEvent EndJumpUp = delegate { };

    public delegate void FallEvent(Animator animator, bool fall);
    public static event FallEvent FallChanged = delegate { };

    public delegate void ActionEvent(Animator animator);
    public static event ActionEvent ActionStart = delegate { };

    private void InitIdentification() {

    }

    // ======================================================================================================================


    // ============================================= STATE MACHINE EVENTS ================================================
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        // Action is written before ActionStart is raised, so listeners already see the new bool.
        SetActionOnEnter(animator);
        StartActionOnEnter(animator);

        StartObstacleChecking(animator);

        ResetClimbOnEnterState(animator);
        StartJumpUpOnEnter(animator);

        ResetClingOnEnter(animator);

        Fall(animator,true);

        StartClingOnEnter(animator);

    }


    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        SetActionOnExit(animator);

        Fall(animator, false);

        CloseClingOnExit(animator);
        EndJumpOnExit(animator);
    }

    // ==============================================================================================================

    // ================================================= STATE EVENTS ============================================
    //State Machine methods
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {

        SetActionOnEnter(animator);
        StartClimbOnEnterStateMachine(animator);

        StartClingOnEnter(animator);

    }

    // ======================================================================================================================

    // ========================================================= Methods ========================================================

    private void SetActionOnEnter(Animator animator) {
        if (Enter) {
            animator.SetBool("Action", Value);
        }
    }

    private void SetActionOnExit(Animator animator) {
        if (Exit) {
            animator.SetBool("Action", Value);
        }
    }

    private void StartObstacleChecking(Animator animator) {
		if (obstacleChecking) {
			ObstacleChecking(animator, true);
		}
	}

    private void StartClimbOnEnterStateMachine(Animator animator) {
        if (startClimb) {
            ClimbChanged(animator, true);
        }
    }

    private void ResetClimbOnEnterState(Animator animator) {
        if (resetClimb && animator.GetBool("Climb")) {
            ClimbChanged(animator, false);
        }
    }


    private void StartJumpUpOnEnter(Animator animator) {
        if (jumpUp) {
            // ObstacleHeight is read at entry time, so it must be set on the animator before the
            // transition into this state.
            StartJumpUp(animator, animator.GetFloat("ObstacleHeight"), false);
        }
        if (jumpUpRunning) {
            StartJumpUp(animator, animator.GetFloat("ObstacleHeight"), true);
        }
    }

    private void EndJumpOnExit(Animator animator) {
        if (exitJump) {
            EndJumpUp(animator);
        }
    }



    private void StartClingOnEnter(Animator animator) {
        if (startCling) {
            ClingChanged(animator, true);
        }
    }

    private void CloseClingOnExit(Animator animator) {
        if (exitCling) {
            ClingChanged(animator, false);
        }
    }

    private void ResetClingOnEnter(Animator animator) {
        if (resetCling) {
            ClingChanged(animator, false);
        }
    }

    /// <summary>
    /// _fall is the direction passed by the caller; the fall field only gates whether the event is
    /// raised.
    /// </summary>
    private void Fall(Animator animator, bool _fall) {
        if (fall) {
            FallChanged(animator, _fall);
        }
    }

    private void StartActionOnEnter(Animator animator) {
        if (startAction) {
            ActionStart(animator);
        }
    }

    // ==========================================================================================================

}
