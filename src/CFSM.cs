/*
 * Keeps the CState components found under this object, keyed by the enum each one returns, and
 * moves between them. Each move calls OnExit on the old state and OnEnter on the new one. Start
 * must run before any transition because it fills m_AllStates, and two states returning equal
 * enums make Dictionary.Add throw. The previous state is kept so GotoPrevState can return to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class StateInfo
{
	public System.Enum Type;
	public CState StateObj;
}

public class CFSM : MonoBehaviour
{
	[SerializeField]
	private StateInfo m_PreviousState;
	[SerializeField]
	private StateInfo m_CurrentState;
	
	public string m_FSMName;
	
	[SerializeField]
	private List<CState>	m_States = new List<CState>();
    [SerializeField]
	private Dictionary<Enum, CState>	m_AllStates = new Dictionary<Enum, CState>();
	
	// Use this for initialization
	public virtual void Start ()
	{
		// Passing true includes inactive children. This object's own CState components are
		// included as well.
		m_States = GetComponentsInChildren<CState>(true).ToList<CState>();
        for (int count = 0; count < m_States.Count; ++count)
        {
            CState state = m_States[count];
            state.Init(this);
            DebugUtils.Log(m_FSMName + ":: Inited state :" + state.GetType(), 14, DebugCategory.ALL);
            m_AllStates.Add(state.GetStateType(), state);
        }
	}

	public void GotoPrevState()
	{
		if (m_PreviousState.StateObj)
		{
			TransitionTo(m_PreviousState.Type);
		}
	}
	
	public virtual void TransitionTo(Enum a_newState)
	{
		if (m_AllStates.ContainsKey(a_newState))
		{		
			// A request for the current state is refused, so OnExit and OnEnter do not fire on a
			// self-transition.
			if (m_CurrentState.Type != null && m_CurrentState.Type.Equals(a_newState))
			{
				DebugUtils.Warning(m_FSMName + " already in state:" + a_newState);
				return;
			}
			
			if (m_CurrentState.StateObj)
			{
				m_CurrentState.StateObj.OnExit();
			}
			// Overwritten on every successful transition, so calling GotoPrevState twice toggles
			// between the last two states.
			m_PreviousState.StateObj = m_CurrentState.StateObj;
			m_PreviousState.Type = m_CurrentState.Type;
		 	
			m_CurrentState.StateObj = m_AllStates[a_newState];
			m_CurrentState.Type = a_newState;
			m_CurrentState.StateObj.OnEnter();
		}
		else
		{
			DebugUtils.Warning(m_FSMName + " Invalid state transition :" + a_newState + "  state not present");
		}
	}
	
}
