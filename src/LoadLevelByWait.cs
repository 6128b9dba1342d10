/*
 * Waits m_WaitTime seconds after Start, then loads a scene by sceneName when loadByName is set,
 * otherwise by build index LevelIndex, through Application.LoadLevel.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelByWait : MonoBehaviour 
{
	[SerializeField] int LevelIndex;
	[SerializeField] bool loadByName;
	
	[SerializeField] float m_WaitTime = 2;
	[SerializeField] string sceneName = string.Empty;
	
	void Start () 
	{
		StartCoroutine(Load());
	}
	
	IEnumerator Load()
	{
		yield return new WaitForSeconds(m_WaitTime);
		LoadLevel();
	}
	
	void LoadLevel()
	{
		if(loadByName)
		{
			Application.LoadLevel(sceneName);                
		}
		else
		{
			Application.LoadLevel(LevelIndex);                
		}
	}
}
