/*
 * Reward kinds: three power-ups and BLOSSOMS, in that order.
 */
using UnityEngine;

public enum ERewards
{
    POWERUP_DOUBLECOIN,
    POWERUP_MAGNET,
    POWERUP_INVINCIBLE,
    BLOSSOMS
}
