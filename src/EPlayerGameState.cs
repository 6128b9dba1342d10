/*
 * Per-player match states, from Idle and READY through PLAYING to KNOCKOUT, DROPPED or FINISHED.
 */
using UnityEngine;

public enum EPlayerGameState
{
    Idle,
    READY,
    PLAYING,
    KNOCKOUT,
    DROPPED,
    FINISHED
}
