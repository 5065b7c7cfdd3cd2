/*
 * Kills the hero once when a collider tagged "fall" enters this trigger: it raises the shared
 * death flag, counts the death across all obstacles, and fires ScoreChange, then HeroFall with
 * that running count.
 */
using UnityEngine;

/// <summary>
/// An obstacle: the hero ("fall" collider) running into it dies.
/// </summary>
public class Collisions : MonoBehaviour
{
    public delegate void ScoreDownEvent();
    public static event ScoreDownEvent ScoreChange = () => { };

    public delegate void HeroFallEvent(int deathCount);
    public static event HeroFallEvent HeroFall = (i) => { };

    private static int deathCount;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "fall" && CollideControl.death == false)
        {
            CollideControl.death = true;
            deathCount++;
            ScoreChange();
            HeroFall(deathCount);
        }
    }
}
