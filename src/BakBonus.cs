/*
 * Awards 50 points to the ragdoll score and shows them, with a purchase sound, whenever a collider
 * tagged "fall" enters this trigger. Every entry counts again.
 */
using UnityEngine;

public class BakBonus : MonoBehaviour
{

    bool scored;

    void Start()
    {
        scored = false;
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.tag == "fall")
        {
            SoundPlayer.Instance.Play("menu_buy", 1f);

            GenerateRagdoll.currentScore += 50;
            BonesDamage.instance.ShowScore(50);
        }
    }
}
