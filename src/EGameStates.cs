/*
 * States of the overall game flow, from idle through gameplay, pause, death, finish, restart and
 * intro.
 */
using UnityEngine;

public enum EGameStates
{
	Idle,
	Gameplay,
	Pause,
	PlayerDied ,
	GameFinish ,
	Restart,
	LevelIntro
}
