/*
 * Multiplayer mode variants: two 1V1 modes, one keyed to time and one to level end, plus a
 * knockout mode.
 */
using UnityEngine;

public enum EMultiplayerGameMode
{
    Mode_1V1_Time,
    Mode_1V1_LevelEnd,
    Mode_Knockout
}
