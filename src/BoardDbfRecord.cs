/*
 * Holds one board record with a note-description string and a prefab string, each kept in a
 * private field behind a read-only property and its own setter. GetVar, SetVar and GetVarType map
 * the column names ID, NOTE_DESC and PREFAB onto those members through string switches.
 */
using System;

public class BoardDbfRecord : DbfRecord
{
	string m_NoteDesc;
	
	[DbfField("NOTE_DESC", "designer note")]
	public string NoteDesc { get { return m_NoteDesc; } }

	public void SetNoteDesc(string v) { m_NoteDesc = v; }
	
	string m_Prefab;
	
	[DbfField("PREFAB", "")]
	public string Prefab { get { return m_Prefab; } }

	public void SetPrefab(string v) { m_Prefab = v; }
	
	/// <summary>
	/// Names not in the switch fall through and return null, the same result as a stored null
	/// string.
	/// </summary>
	public override object GetVar(string name)
	{
		switch (name)
		{
			case "ID": return ID;
			case "NOTE_DESC": return NoteDesc;
			case "PREFAB": return Prefab;
		}
		return null;
	}

	public override void SetVar(string name, object val)
	{
		switch (name)
		{
			// The casts throw when val holds another type; for ID a null val also throws, while a
			// null string is stored as is.
			case "ID": SetID((int)val); break;
			case "NOTE_DESC": SetNoteDesc((string)val); break;
			case "PREFAB": SetPrefab((string)val); break;
		}
	}

	public override Type GetVarType(string name)
	{
		switch (name)
		{
			case "ID": return typeof(int);
			case "NOTE_DESC": return typeof(string);
			case "PREFAB": return typeof(string);
		}
		return null;
	}
}
