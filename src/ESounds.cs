/*
 * Identifiers for sound effects and for the menu and in-game background tracks.
 */
using UnityEngine;

public enum ESounds
{
    ACHIEVEMENTUNLOCKED,
    MENU_BG,
    INGAME_BG,
    BUTTONCLICK,
    COINCOLLECT,
    COUNTDOWNTIMER,
    JUMP,
    DOUBLEJUMP
}
