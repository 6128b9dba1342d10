/*
 * Whether a game is single player or multiplayer; LevelSelectItem sets SINGLE.
 */
using UnityEngine;

public enum EGameModes
{
	SINGLE,
    MULTIPLAYER
}
