/*
 * Keeps the player's respawn point and moves the player there on a resurrect event. With
 * isTimeCheckRespawn on, it samples the player's position and facing every timeCheckRespawn
 * seconds and respawns one unit above the sample; otherwise it uses the checkpoint transform
 * reported by CheckingPoint triggers. The respawn facing comes from the trigger events or the
 * checkpoint's own forward, chosen by isRememberExitTurn and isPlayerRotation.
 */
using UnityEngine;

public class CheckPoinController : MonoBehaviour
{
    public Transform currentCheckPoint;

    Transform playerTransform;

    Vector3 currentCheckPointPosition;
    Vector3 currentCheckPointRotation;

    public bool isPlayerRotation;
    public bool isRememberExitTurn;
    public bool isTimeCheckRespawn;
    public float timeCheckRespawn;

    void OnEnable()
    {
        Subscribe();
    }

    void OnDisable()
    {
        UnSubscribe();
    }

    private void Subscribe()
    {
		CheckingPoint.NewCheckPoint += WriteNewCheckPoint;
        // isRememberExitTurn is read both here and on unsubscribe, so changing it while enabled
        // leaves the exit handler attached, or never attached.
        if (isRememberExitTurn) CheckingPoint.NewCheckRotateOnExit += CheckRotateOnExit;
		FREERUN_GAME.ResurrectCheck += Restart;
	}

    private void UnSubscribe()
    {
		CheckingPoint.NewCheckPoint -= WriteNewCheckPoint;
        if (isRememberExitTurn) CheckingPoint.NewCheckRotateOnExit -= CheckRotateOnExit;
		FREERUN_GAME.ResurrectCheck -= Restart;
    }

    void Start()
    {
        FindPlayerOnStart();
        InvokeRepeating("CheckingPlayerPosition", 1f, timeCheckRespawn);
    }

    void CheckRotateOnExit(Vector3 newRotate)
    {
        currentCheckPointRotation = newRotate;
    }

    void FindPlayerOnStart()
    {
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        // Moves the assigned checkpoint object itself to the player's start pose, so a respawn
        // before any trigger returns the player to the spawn.
        currentCheckPoint.position = playerTransform.position;
        currentCheckPoint.rotation = playerTransform.rotation;
    }

    void CheckingPlayerPosition()
    {
        if (!isTimeCheckRespawn) return;
        WriteNewCheckPoint(playerTransform, playerTransform.forward);
    }

    void WriteNewCheckPoint(Transform newCheckPoint, Vector3 newRotate)
    {
        if (isTimeCheckRespawn)
        {
            currentCheckPointPosition = newCheckPoint.position;
            currentCheckPointRotation = newCheckPoint.forward;
        }
        else
        {
            currentCheckPoint = newCheckPoint;
            // With isRememberExitTurn, the facing on entry is stored here and later replaced by
            // the facing on trigger exit.
            currentCheckPointRotation = (isRememberExitTurn) ? (newRotate) : (playerTransform.forward);
        }
    }

    public void Restart()
    {
        MoveCharacter();
    }

    private void MoveCharacter()
    {
        if (!isTimeCheckRespawn)
        {
            playerTransform.position = currentCheckPoint.position;
            playerTransform.forward = (isPlayerRotation) ? (currentCheckPointRotation) : (currentCheckPoint.forward);
        }
        else
        {
            playerTransform.position = currentCheckPointPosition + Vector3.up;
            playerTransform.forward = currentCheckPointRotation;
        }
    }
}
