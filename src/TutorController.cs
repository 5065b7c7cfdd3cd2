/*
 * Empty component with no-op Start and Update; adding it changes no behaviour.
 */
using UnityEngine;

public class TutorController : MonoBehaviour {

    void Start()
    {
    }

    void Update()
    {
    }

}
