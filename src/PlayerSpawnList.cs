/*
 * Deactivates every listed player object each time this component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSpawnList : MonoBehaviour 
{
	public List<GameObject> lstPlayerObjects;


	void OnEnable()
	{
		for(int i=0;i<lstPlayerObjects.Count;i++)
		{
			lstPlayerObjects[i].SetActive(false);
		}
	}
}
