/*
 * Keeps a camera behind and above the target fol and turns it toward the target each LateUpdate.
 * Outside "Ragdoll" mode it tracks only the target's z, and after death it looks at the ragdoll's
 * hips. In "Ragdoll" mode it tracks height and z while the target's animator runs, then switches
 * to the ragdoll distance, height and x once the animator is disabled.
 */
using UnityEngine;

public class ThirdPersonCamera : MonoBehaviour
{

    [Header("Normal Mode")] public float distanceAway;

    public float distanceUp;

    public float rttn;

    public float smooth;

    public Transform fol;

    private Animator folAnimator;

    public Transform hips;

    private GameObject hovercraft;

    private Vector3 targetPosition;

    private Transform follow;
                            //======RAGDOLL======
    [Header("Ragdoll Mode")] public float distanceAwayRagdoll;

    public float distanceUpRagdoll;

    public float rttnRagdoll;

    public float smoothRagdoll;

    private float correctDistanceAway;

    private Vector3 transPos;

    private Vector3 temp;

    private Transform _transform;

    private Transform folTrans;

    void Awake()
    {

    }
    void Start()
    {
        _transform = transform;

		folAnimator = NewBehaviourScript.animator;

        // hips is replaced by the first child of the CollideControl rig, overriding any inspector
        // value.
        hips = CollideControl.instance.rigtransform.transform.GetChild(0);

		if(GAME_CONTROLLER.GameType == 1)
		{
			// Game type 1 lowers the camera by one unit and sets its x to 0.
			distanceUp--;
			rttn = 0;
		}
        if(GAME_CONTROLLER.GameMode != "Ragdoll")
        {
            transPos = new Vector3(rttn, distanceUp + fol.position.y, fol.position.z - (distanceAway + correctDistanceAway));
        }else{
            // Starts at rttnRagdoll minus 2 on x; x moves to rttnRagdoll only once the animator is
            // disabled.
            transPos = new Vector3(rttnRagdoll - 2, distanceUp + fol.position.y, fol.position.z - distanceAway);      
        }
    }

	void LateUpdate()
	{
        if (GAME_CONTROLLER.GameMode != "Ragdoll")
        {
            if (!CollideControl.death)
            {
                if (!NewBehaviourScript.action)
                {
                    // While action is set, position updates pause but the camera keeps facing the
                    // target.
                    transPos.z = fol.position.z - (distanceAway + correctDistanceAway);
                    _transform.position = transPos;
                }
                _transform.LookAt(fol);
            }
            else
            {
                if (GAME_CONTROLLER.GameType != 1)
                {
                    _transform.LookAt(hips);
                }else{
					_transform.LookAt(hips);
                }
            }

        }else{
            if (!NewBehaviourScript.action)
            {
                if (folAnimator.enabled)
                {
                    transPos.y = distanceUp + fol.position.y;
                    transPos.z = fol.position.z - distanceAway;
                    _transform.position = transPos;
                }else{
                    transPos.z = fol.position.z - distanceAwayRagdoll;
                    transPos.x = rttnRagdoll;
                    transPos.y = distanceUpRagdoll + fol.position.y;
                    _transform.position = transPos; 
                }
            }
			_transform.LookAt(fol);
        }

	}
}
