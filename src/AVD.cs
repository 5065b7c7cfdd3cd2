/*
 * When a collider whose tag equals ForWho enters this trigger, sets the "Action" bool on that
 * collider's own Animator.
 */
using UnityEngine;

public class AVD : MonoBehaviour
{
    private Animator animator;
    public string ForWho;

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag(ForWho))
        {
            col.GetComponent<Animator>().SetBool("Action", true);
        }
    }
}
