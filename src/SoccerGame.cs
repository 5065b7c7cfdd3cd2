/*
 * Lets the player kick this rigidbody. The trigger toggles the player animator's ReadyToSoccer
 * flag on entry and exit, and pushes the body while Action is set.
 */
using UnityEngine;

public class SoccerGame : MonoBehaviour
{
    Animator usingAnimator;
    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            if (!usingAnimator)
            {
                usingAnimator = col.GetComponent<Animator>();
            }
            usingAnimator.SetBool("ReadyToSoccer", true);
        }
    }

    void OnTriggerStay(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            if (usingAnimator.GetBool("Action"))
            {
                // With the player facing +Z the impulse is (0, 5, 5). It is added on every stay
                // callback while Action is true.
                transform.GetComponent<Rigidbody>().AddForce((usingAnimator.transform.forward + Vector3.up) * 5, ForceMode.Impulse);
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            usingAnimator.SetBool("ReadyToSoccer", false);
        }
    }
}
