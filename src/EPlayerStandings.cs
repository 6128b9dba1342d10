/*
 * Finishing places FIRST to FOURTH; NONE comes last, so its value is 4, not 0.
 */
using UnityEngine;

public enum EPlayerStandings
{
    FIRST,
    SECOND,
    THIRD,
    FOURTH,
    NONE
}
