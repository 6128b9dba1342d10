/*
 * Base for the states a CFSM owns. Init stores the owning machine, TransitionTo forwards to it and
 * does nothing before Init, and subclasses override OnEnter and OnExit.
 */
using System;
using UnityEngine;


public abstract class CState : MonoBehaviour
{
	private CFSM	m_ParentFSM;
	public abstract Enum GetStateType();
	public string m_stateName = "State";
    
	public void TransitionTo(Enum a_newstate)
	{
		if(m_ParentFSM)
		{
			m_ParentFSM.TransitionTo(a_newstate);
		}
	}
	
	public virtual void Init(CFSM a_parentFSM)
	{
		m_ParentFSM = a_parentFSM;
	}

    public virtual void OnEnter()
    {

    }

    public virtual void OnExit()
    {

    }
    public override string ToString()
    {
        return m_stateName;
    }
}
