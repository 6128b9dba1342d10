/*
 * Reports EGameStates.Idle as this CState subclass's state type.
 */
using System;

public class CStateIdle : CState
{	
	public override Enum GetStateType( )
	{
		return EGameStates.Idle;
	}
}
