using UnityEngine;

/// <summary>
/// Animator state behaviour that picks a random low-jump variant on entering the state.
/// </summary>
public class GenerateJumps : StateMachineBehaviour {

    [SerializeField]
    private bool LowSpeed;
    [SerializeField]
    private bool HighSpeed;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state


    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        GenerateJumpLowID(animator);
        
    }


    private void GenerateJumpLowID(Animator animator) {
        if (HighSpeed) {
            // Random.Range with int arguments excludes the maximum: 0-2 at high speed, 0-1
            // otherwise.
            animator.SetFloat("JumpLowID", Random.Range(0, 3));
        }
        else {
            animator.SetFloat("JumpLowID", Random.Range(0, 2));
        }
    }

}
