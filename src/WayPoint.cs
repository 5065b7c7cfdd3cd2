/*
 * Trigger zone that tells enemies and the player where to go next. When an enemy whose current
 * target is this waypoint enters, it raises ActivateNextWayPoint with one of the next waypoints,
 * chosen at random, or null if there are none, and then stays activated until any collider leaves.
 * When the player enters, it can raise Player_NextWayPoint_Check or advance the tutorial once.
 * Chase waypoints start by targeting the Player-tagged object, swap that target for newly spawned
 * waypoints, and destroy themselves after use or when the AI ignores all waypoints.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour
{
    public delegate void WayPointEvent(Transform nextWaypoint, float _forward, bool _noAction, bool _isAcceleration);

    public static event WayPointEvent ActivateNextWayPoint = delegate {};

    public delegate void PlayerEvent_NextWayPoint();

    public static event PlayerEvent_NextWayPoint Player_NextWayPoint_Check = delegate {};
	
	public delegate void NextTutorActionEvent();
	public static event NextTutorActionEvent NextTutorActionCheck = delegate {};

    public Transform[] NextWayPoint;

    [SerializeField]
    bool NoAction;

    [SerializeField]
    bool isActivated;

    public bool isAcceleration;

    [SerializeField]
    bool isChase;

    [SerializeField]
    ActionForPlayer actionForPlayer;

    enum ActionForPlayer
    {
        NotAction,//по умолчанию.
        NewWayPoint,//при пересечении зоны назначить новый путевой знак.
        NextTutorAction,//переключить событие туториала на следующий шаг.
    }

    [SerializeField]
    ActionForEnemy actionForEnemy;

    enum ActionForEnemy
    {
        NotAction,//по умолчанию.
        NextTutorAction,//переключить событие туториала на следующий шаг.
    }

    public float newForward = 1f;

    void Subscribe()
    {
        SpawnWaypoints_Test.NewWayPoint += NextWayPointCheck;
        ThirdPersonAIControl.IgnoreAllWayPoints += ThirdPersonAIControl_IgnoreAllWayPoints;
    }

    void UnSubscribe()
    {
        SpawnWaypoints_Test.NewWayPoint -= NextWayPointCheck;
        ThirdPersonAIControl.IgnoreAllWayPoints -= ThirdPersonAIControl_IgnoreAllWayPoints;
    }

    void OnEnable()
    {
        Subscribe();
    }

    void OnDisable()
    {
        UnSubscribe();
    }

    void Awake()
    {
        Init();
    }

    void Init()
    {
       if(isChase)
       {
        // Needs a non-empty NextWayPoint array and an object tagged Player in the scene; otherwise
        // Awake throws.
        NextWayPoint[0] = GameObject.FindGameObjectWithTag("Player").transform;
       }
    }
    void NextWayPointCheck(Transform _transform)
    {
        if (NextWayPoint.Length > 0 && NextWayPoint[0] != null)
        {
            // Retargets only while the first entry is tagged Player; the self check stops this
            // waypoint from becoming its own next target.
            if (NextWayPoint[0].CompareTag("Player"))
            {
                if (transform != _transform)//нельзя брать в качестве следующего же самый себя
                NextWayPoint[0] = _transform;
            }
        }
    }

    void OnTriggerEnter(Collider character)
    {
            if (!isActivated && character.CompareTag("Enemy"))
            {
                // Expects every Enemy-tagged collider to carry ThirdPersonAIControl; only the
                // enemy currently heading to this waypoint goes past this check.
                Transform curTransform = character.GetComponent<ThirdPersonAIControl>().currentWayPoint;
                if (curTransform != transform) {
                    return;
                }
                System.Random random = new System.Random();

                // random.Next excludes its upper bound, so with three entries Next(0, 3) gives 0,
                // 1 or 2; with no entries, listeners receive null.
                if(NextWayPoint.Length>0)
                ActivateNextWayPoint(NextWayPoint[random.Next(0, NextWayPoint.Length)], newForward, NoAction,isAcceleration);
            else
            ActivateNextWayPoint(null, newForward, NoAction,isAcceleration);

                isActivated = true;

                switch (actionForEnemy)
                {
                    case ActionForEnemy.NextTutorAction:
                        NextTutorActionCheck();
                        break;
                }

               // A chase waypoint is single-use and is destroyed after the first enemy that
               // qualifies reaches it.
               if(isChase)
               {
                   Destroy(this.gameObject);
               }
            }
            if(character.CompareTag("Player"))
            {
                switch (actionForPlayer)
                {
                        case ActionForPlayer.NewWayPoint:
                        Player_NextWayPoint_Check();
                        break;
                        case ActionForPlayer.NextTutorAction:
                        // Resetting to NotAction makes this tutorial step fire only once for this
                        // waypoint.
                        actionForPlayer=ActionForPlayer.NotAction;
                        NextTutorActionCheck();
                        Debug.LogError("NextTutorActionCheck");
                        break;
                }
            }
    }

    void OnTriggerExit(Collider character)
    {
            isActivated = false;
    }

    bool IsArrayEmpty(Transform[] array)
    {
        for (int i = 0; i < NextWayPoint.Length; i++)
        {
            if (NextWayPoint[i] != null)
            {
                return false;
            }
        }
        return true;
    }

    void ThirdPersonAIControl_IgnoreAllWayPoints()
    {
        if (isChase)
        {
            Destroy(this.gameObject);
        }
    }
}
