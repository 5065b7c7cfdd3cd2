/*
 * Drops a trail of waypoint objects behind the player and announces each one through the static
 * NewWayPoint event. A timer starts one second after Awake and repeats every speedSpawnWayPoint
 * seconds. It skips points too close to the last one, waits while the player flies, and stops
 * during the Climber state. Climb start and end, reported by ThirdPersonCharacter, force extra
 * points and restart the timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnWaypoints_Test : MonoBehaviour
{

    #region Delegates from another scripts
    public delegate void NewWayPointEvent(Transform _newWayPoint);

    #endregion
            public static event NewWayPointEvent NewWayPoint = _newWayPoint => { };

    #region Public vars and inspector's

    public Transform wayPointPrefab;
    public int speedSpawnWayPoint ;
    public Transform playerTransform;
    public Transform enemyTransform;
    #endregion

    #region Private vars

    /// <summary>
    /// A far-off start value, so the first check passes unless the player stands near that point.
    /// </summary>
    private Vector3 lastSpawnedWayPointPosition = new Vector3(1000f, 1000f, 1000f);
    private List<WayPoint> scriptsWayPoints = new List<WayPoint>();
    #endregion


    void Subscribe()
    {
        ThirdPersonCharacter.ClimbInfoSender += SpawnNewWayPointMandatory;
    }
    void UnSubscribe()
    {
        ThirdPersonCharacter.ClimbInfoSender -= SpawnNewWayPointMandatory;
    }
    void OnEnable()
    {
        Subscribe();
    }
    void OnDisable()
    {
        UnSubscribe();
    }
    // Use this for initialization
    void Awake()
    {
        Init();
    }

    void Init()
    {
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        enemyTransform = GameObject.FindGameObjectWithTag("Enemy").transform;

        Invoke("SpawnNewWayPoint", 1f);
    }

    void Start()
    {

    }
    /// <summary>
    /// Climb start spawns an accelerating waypoint at the player. Climb end moves the last position
    /// one unit off on each axis (squared distance 3 &gt; 2), so the restarted timer spawns a point
    /// at once.
    /// </summary>
    void SpawnNewWayPointMandatory(Character.Identification ident, bool isClimbing)
    {
        if (ident != Character.Identification.Player)
            return;

        if (isClimbing)
        {
            Transform newWayPoint = Instantiate<Transform>(wayPointPrefab, playerTransform.position, Quaternion.identity);
            NewWayPoint(newWayPoint);
            lastSpawnedWayPointPosition = newWayPoint.position;
            newWayPoint.GetComponent<WayPoint>().isAcceleration = true;
        }
        else
        {
            lastSpawnedWayPointPosition = playerTransform.position + Vector3.one;
            CancelInvoke("SpawnNewWayPoint");
            SpawnNewWayPoint();
            Debug.LogError("isClimber = " + Bank.instance.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Climber"));
        }
    }

    void SpawnNewWayPoint()
    {
        if (Bank.instance.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Climber"))
        {
            return;
        }

        // A squared distance of 2 is about 1.41 units. A point is placed only after the player
        // moves farther than that.
        if (Vector3.SqrMagnitude(lastSpawnedWayPointPosition - playerTransform.position) > 2)
        {
            // While flying, no point is placed and the check repeats at half the interval, e.g.
            // every 1 s for an interval of 2.
            if (Bank.instance.PlayerAnimator.GetBool("Flying"))
            {
                Invoke("SpawnNewWayPoint", speedSpawnWayPoint * 0.5f);
                return;
            }

            Transform newWayPoint = Instantiate<Transform>(wayPointPrefab, playerTransform.position + Vector3.down * 0.5f, Quaternion.identity);
            if (newWayPoint)
            {
                NewWayPoint(newWayPoint);
            }
            lastSpawnedWayPointPosition = newWayPoint.position;
        }
        // The timer continues only while the controller is missing or in Normal state. Otherwise
        // the chain waits for a climb to end.
        if (GlobalControllerFR.Instance == null || GlobalControllerFR.Instance.State == GlobalControllerFR.GlobalControllerFRState.Normal)
        {
            Invoke("SpawnNewWayPoint", speedSpawnWayPoint);
        }
    }
}
