using UnityEngine;

/// <summary>
/// Tells which character starts or stops clinging: the animator's cling states (StateEvent) carry
/// only the animator, listeners need the identification.
/// </summary>
public class FindObstacles : MonoBehaviour
{
    public delegate void ClingEvent(Character.Identification ident, bool cling);
    public static event ClingEvent ChangeCling = delegate { };

    Animator m_Animator;
    ThirdPersonCharacter m_Character;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_Character = GetComponent<ThirdPersonCharacter>();
    }

    void OnEnable()
    {
        StateEvent.ClingChanged += ClingChanged;
    }

    void OnDisable()
    {
        StateEvent.ClingChanged -= ClingChanged;
    }

    void ClingChanged(Animator animator, bool cling)
    {
        if (animator.GetInstanceID() == m_Animator.GetInstanceID())
            ChangeCling(m_Character.identification, cling);
    }
}
