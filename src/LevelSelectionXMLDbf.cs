/*
 * Describes one level-selection row: an int index plus name, description, icon and bundle-path
 * strings, each kept in a private field behind a read-only property and its own setter. GetVar,
 * SetVar and GetVarType map the column names ID, LEVEL_INDEX, LEVEL_NAME, LEVEL_DESCRIPTION, ICON
 * and BUNDLE_URL onto those members, and ToString builds its text through GetVar.
 */
using System;

public class LevelSelectionXMLDbf : DbfRecord {
	private int m_LevelIndex = 0;

	[DbfField("LEVEL_INDEX", "designer note")]
	public int LevelIndex { get { return m_LevelIndex; } }
	
	private string m_LevelName = string.Empty;
	
	[DbfField("LEVEL_NAME", "")]
	public string LevelName { get { return m_LevelName; } }
	
	private string m_LevelDescription = string.Empty; 
	
	[DbfField("LEVEL_DESCRIPTION", "designer note")]
	public string LevelDescription { get { return m_LevelDescription; } }
	
	/// <summary>
	/// Unlike the other string fields, this one starts as null rather than empty, so ICON reads as
	/// null until it is set.
	/// </summary>
	private string m_LevelIcon; 
	
	[DbfField("ICON", "")]
	public string LevelIcon { get { return m_LevelIcon; } }
	
	private string m_AssetBundlePath = string.Empty; 
	
	[DbfField("BUNDLE_URL", "designer note")]
	public string AssetBundlePath { get { return m_AssetBundlePath; } }

	public void SetLevelIndex(int v) { m_LevelIndex = v; }

	public void SetLevelName(string v) { m_LevelName = v; }

	public void SetLvlDescription(string v) { m_LevelDescription = v; }

	public void SetIcon(string v) { m_LevelIcon = v; }

	public void SetBundleURL(string v) { m_AssetBundlePath = v; }
	

	/// <summary>
	/// Int columns come back boxed; unknown names return null.
	/// </summary>
	public override object GetVar(string name)
	{
		switch (name)
		{
			case "ID": return ID;
			case "LEVEL_INDEX" : return LevelIndex;
			case "LEVEL_NAME": return LevelName;
			case "LEVEL_DESCRIPTION": return LevelDescription;
			case "ICON" : return LevelIcon;
			case "BUNDLE_URL": return AssetBundlePath;
		}
		return null;
	}
	
	/// <summary>
	/// Names not in the switch are ignored; an ID or LEVEL_INDEX value that is not a boxed int
	/// throws on the cast.
	/// </summary>
	public override void SetVar(string name, object val)
	{
		switch (name)
		{
			case "ID": SetID((int)val); break;
			case "LEVEL_INDEX": SetLevelIndex((int)val); break;
			case "LEVEL_NAME": SetLevelName((string)val); break;
			case "LEVEL_DESCRIPTION": SetLvlDescription((string)val); break;
			case "ICON": SetIcon((string) val); break;
			case "BUNDLE_URL": SetBundleURL((string) val); break;
		}
	}
	
	public override Type GetVarType(string name)
	{
		switch (name)
		{
			case "ID": return typeof(int);
			case "LEVEL_INDEX": return typeof(int);
			case "LEVEL_NAME" : return typeof(string);
			case "LEVEL_DESCRIPTION": return typeof(string);
			case "ICON": return typeof(string);
			case "BUNDLE_URL": return typeof(string);
		}
		return null;
	}

	public override string ToString ()
	{
		
		// Null values, such as an unset icon, concatenate as empty text, so "LevelIcon:" is
		// followed directly by "  BundleUrl:".
		return "ID:"+GetVar("ID")+
			" LevelIndex :"+GetVar("LEVEL_INDEX")+
				"  LevelName:"+GetVar("LEVEL_NAME")+
				" LevelDescription:"+GetVar("LEVEL_DESCRIPTION")+
				"  LevelIcon:"+GetVar("ICON")+
				"  BundleUrl:"+GetVar("BUNDLE_URL");

	}
}
