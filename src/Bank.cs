/*
 * Keeps a static list of racers: Players[0] is the Player-tagged transform, and Enemy-tagged
 * transforms follow from index 1. GetLeader picks, among the racers listed before the requester,
 * the one furthest along z.
 */
using UnityEngine;

public class Bank : MonoBehaviour
{
    public static Bank instance;
    public Transform[] Players;
    public Animator PlayerAnimator;

    /// <summary>
    /// instance and Players are assigned in Start, so scripts reading them earlier see null.
    /// </summary>
    private void Start()
    {
        InitBank();
        InitPlayers();
        InitObjects();
    }

    private void InitBank()
    {
        instance = this;
    }

    private void InitPlayers()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        Players = new Transform[enemies.Length + 1];
        for (int i = 0; i < enemies.Length; i++)
        {
            Players[i + 1] = enemies[i].transform;
        }
        Players[0] = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private void InitObjects()
    {
        PlayerAnimator = Players[0].GetComponent<Animator>();
    }

    public Transform GetLeader(Transform requestTransform)
    {
        Transform leader = Players[0];
        int requestIndex = 0;
        // A requester that is not found in Players leaves requestIndex at 0, so the result is
        // Players[0].
        for (int i = 0; i < Players.Length; i++)
        {
            if (Players[i].Equals(requestTransform))
                requestIndex = i;
        }
        // Only indices below requestIndex are compared; e.g. a requester at index 3 gets the
        // largest-z of Players[0..2].
        for (int i = 0; i < Players.Length - 1; i++)
        {
            if (i == requestIndex)
                break;
            leader = leader.position.z < Players[i].position.z ? Players[i] : leader;
        }
        return leader;
    }

    private int ExceptI(int i, int excepti)
    {
        if (i == excepti)
            return i++;
        return i;
    }
}
