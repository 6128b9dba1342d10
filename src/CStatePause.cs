/*
 * Reports EGameStates.Pause as this CState subclass's state type.
 */
using System;
using UnityEngine;

public class CStatePause : CState
{	
	public override Enum GetStateType( )
	{
		return EGameStates.Pause;
	}
}
