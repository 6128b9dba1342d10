/*
 * Reports EGameStates.GameFinish as this CState subclass's state type.
 */
using System;
using UnityEngine;

public class CStateGameFinish : CState
{	
	public override Enum GetStateType( )
	{
		
		return EGameStates.GameFinish;
	}
}
