using UnityEngine;

/// <summary>
/// Animator state behaviour naming the action a state of the character plays; entering the state
/// announces that action to the scoring, the camera and the achievements.
/// </summary>
public class ActionEvents : StateMachineBehaviour {

    public enum Actions {
        Normal,
        Dive,
        JumpTrick0,
        JumpTrick1,
        JumpTrick2,
        Slide,
        Flip,
        Cling,
        JumpDown,
        JumpOnTheSpot,
        Jump,
        Climb,
        Crouch
    }

    [Header("Action of this state")]
    public Actions action;

    public delegate void ActionEvent(Animator animator, Actions action);
    /// <summary>
    /// Static events are shared by every animator using this behaviour; handlers receive the
    /// animator to tell characters apart.
    /// </summary>
    public static event ActionEvent PlayerAction = delegate { };
    public static event ActionEvent ScoringChecking = delegate { };
    public static event ActionEvent CorrectionCameraChecking = delegate { };

    // A state with action Normal (running, idle) is announced too: the camera goes back to its
    // normal framing on it and the scoring ignores it.
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        PlayerAction(animator, action);
        ScoringChecking(animator, action);
        CorrectionCameraChecking(animator, action);
    }
}
