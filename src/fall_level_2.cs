using UnityEngine;

/// <summary>
/// A drop: the hero ("fall" collider) entering it falls and dies.
/// </summary>
public class fall_level_2 : MonoBehaviour
{
    public delegate void HeroFallEvent(int deathCount);
    public static event HeroFallEvent HeroFall = (i) => { };

    private static int deathCount;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "fall" && CollideControl.death == false)
        {
            CollideControl.death = true;
            deathCount++;
            HeroFall(deathCount);
        }
    }
}
