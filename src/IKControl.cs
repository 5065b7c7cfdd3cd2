using UnityEngine;

/// <summary>
/// Turns the character's head toward lookObj after the animation has posed it, so the look wins
/// over the animated head.
/// </summary>
public class IKControl : MonoBehaviour
{
    public Transform head;
    public Transform lookObj;

    void LateUpdate()
    {
        if (lookObj)
            head.LookAt(lookObj);
    }
}
