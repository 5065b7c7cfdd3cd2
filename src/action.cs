/*
 * When the PlayerAnimator-tagged collider enters, sets one direction flag on the
 * NewBehaviourScript that was found by that tag at Start.
 */
using UnityEngine;

public class action : MonoBehaviour
{
    private NewBehaviourScript controller;
    public bool Up;
    public bool Down;
    public bool Left;
    public bool Right;

    private void Start()
    {
        controller = GameObject.FindGameObjectWithTag("PlayerAnimator").GetComponent<NewBehaviourScript>();
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("PlayerAnimator"))
        {
            Debug.Log("Enter");
            // Only the first set flag, in Up, Down, Left, Right order, is applied.
            if (Up)
                controller.mobU = true;
            else if (Down)
                controller.mobD = true;
            else if (Left)
                controller.mobL = true;
            else if (Right)
                controller.mobR = true;
        }
    }
}
