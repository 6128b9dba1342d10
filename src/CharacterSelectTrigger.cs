/*
 * When an object named exactly "Podium" enters this trigger, stores m_CharacterID (0 to 2) in
 * GameVars.SelectedCharacter and logs it.
 */
using UnityEngine;

public class CharacterSelectTrigger : MonoBehaviour 
{	
	[SerializeField, Range(0,2)] int m_CharacterID;
	void OnTriggerEnter( Collider other )
	{
		if( other.name.Equals("Podium") )
		{
			GameVars.SelectedCharacter = m_CharacterID;
			DebugUtils.Log("SelectedCharacter character :"+m_CharacterID, 14, DebugCategory.ALL);
		}
	}
}
