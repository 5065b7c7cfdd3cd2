/*
 * Nested enums name a character (player, four enemies or none) and its movement states, numbered 0
 * to 6.
 */
using UnityEngine;

public class Character : MonoBehaviour {

    public enum Identification {
        Player,
        Enemy1,
        Enemy2,
        Enemy3,
        Enemy4,
        Null
    }

    public enum State {
        Crouching = 0,
        Normal = 1,
        Climbing = 2,
        Clinging = 3,
        Airborne = 4,
        Action = 5,
        Dead = 6
    }


}
