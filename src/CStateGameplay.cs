/*
 * Reports EGameStates.Gameplay as this CState subclass's state type.
 */
using System;
using UnityEngine;

public class CStateGameplay : CState
{	
	public override Enum GetStateType( )
	{
		
		return EGameStates.Gameplay;
	}
}
