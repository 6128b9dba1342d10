/*
 * On start, loads the LevelSelection table as LevelSelectionXMLDbf records and logs their text
 * form.
 */
using UnityEngine;

public class LevelSelectionDbf : MonoBehaviour {

	Dbf< LevelSelectionXMLDbf > lvlSelectionRecords;

	// Use this for initialization
	void Start () {
	
	lvlSelectionRecords = Dbf<LevelSelectionXMLDbf>.Load("LevelSelection", null);
		Debug.Log("LevelSelection Data ::"+lvlSelectionRecords.GetRecords().ToText());
	}
}
