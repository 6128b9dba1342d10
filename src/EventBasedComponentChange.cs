/*
 * Whenever a chosen EventManager game event fires, sets each listed component's enabled flag to a
 * fixed serialized value.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventBasedComponentChange : MonoBehaviour 
{
	[SerializeField]EventManager.eGameEvents m_gameEvent;
	[SerializeField]List<MonoBehaviour> m_ListComponents;
	[SerializeField]bool m_State;
	void Start() 
	{
		if(SingleTon<EventManager>.Instance)
			SingleTon<EventManager>.Instance.RegisterEvent(m_gameEvent,OnEvent);
	}

    /// <summary>
    /// Start runs only once, so re-enabling this object does not register the listener again.
    /// </summary>
    void OnDisable()
    {
		if (SingleTon<EventManager>.Instance)
			SingleTon<EventManager>.Instance.DeRegisterEvent(m_gameEvent, OnEvent);
    }

	/// <summary>
	/// Ignores the event arguments.
	/// </summary>
	void OnEvent (params object[] args)
	{
		for(int i=0;i<m_ListComponents.Count;i++)
		{
            m_ListComponents[i].enabled = m_State;
		}
	}	
}
