/*
 * Reports EGameStates.PlayerDied as this CState subclass's state type.
 */
using System;
using UnityEngine;

public class CStatePlayerDied : CState
{	
	public override Enum GetStateType( )
	{
		return EGameStates.PlayerDied;
	}
}
