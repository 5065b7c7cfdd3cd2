/*
 * Blinks the child skinned mesh while the hero is within 2 units of this object along z, and keeps
 * it visible otherwise.
 */
using UnityEngine;

public class MeshFlicker : MonoBehaviour {

    private SkinnedMeshRenderer mesh;

    private bool flicker;
	// Use this for initialization
	void Start () {
        flicker = true;
        mesh = GetComponentInChildren<SkinnedMeshRenderer>();
	}
	
	void FixedUpdate () {
        if (Mathf.Abs(transform.position.z - GAME_CONTROLLER.HeroTransform.position.z) < 2)
        {
            Flicker();
        }
        else
        {
            CancelInvoke();
            mesh.enabled = true;
        }
	}

    void Flicker()
    {
        // MeshOff fires at once and MeshOn 0.1 s later, each every 0.2 s, giving 0.1 s hidden and
        // then 0.1 s shown.
        InvokeRepeating("MeshOff", 0, 0.2f);
        InvokeRepeating("MeshOn", 0.1f, 0.2f);
    }
    void MeshOff()
    {
        mesh.enabled = false;
    }
    void MeshOn()
    {
        mesh.enabled = true;
    }
}
