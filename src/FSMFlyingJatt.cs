/*
 * CFSM subclass exposing an inspector-serialized EGameStates InitialState field.
 */
using UnityEngine;

public class FSMFlyingJatt : CFSM
{	
	[SerializeField] EGameStates InitialState;
}
