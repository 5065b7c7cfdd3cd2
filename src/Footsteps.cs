using UnityEngine;

/// <summary>
/// Step sounds on the character's AudioSource: footsteps while running on the ground, faster with
/// the animator's "Forward", and climbing sounds while "Climb" is set.
/// </summary>
public class Footsteps : MonoBehaviour
{
    public SoundSteps soundSteps;
    // Seconds between steps at full run.
    public float stepInterval = 0.3f;

    AudioSource m_Audio;
    Animator m_Animator;
    float m_NextStep;

    void Awake()
    {
        m_Audio = GetComponent<AudioSource>();
        m_Animator = GetComponent<Animator>();
    }

    void Update()
    {
        float forward = m_Animator.GetFloat("Forward");
        bool climb = m_Animator.GetBool("Climb");
        if ((!climb && (forward < 0.1f || m_Animator.GetBool("Flying"))) || Time.time < m_NextStep)
            return;

        AudioClip[] clips = climb ? soundSteps.climbStairs : soundSteps.footstepsConcrete;
        m_Audio.clip = clips[Random.Range(0, clips.Length)];
        m_Audio.Play();
        m_NextStep = Time.time + (climb ? stepInterval : stepInterval / forward);
    }
}
