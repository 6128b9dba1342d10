using System;

/// <summary>
/// Row of the "test" table that TestDbf loads and logs.
/// </summary>
public class TestXMLDbf : DbfRecord
{
	private string m_Name = string.Empty;

	[DbfField("NAME", "")]
	public string Name { get { return m_Name; } }

	private int m_Value = 0;

	[DbfField("VALUE", "")]
	public int Value { get { return m_Value; } }

	private float m_Scale = 0;

	[DbfField("SCALE", "")]
	public float Scale { get { return m_Scale; } }

	public void SetName(string v) { m_Name = v; }

	public void SetValue(int v) { m_Value = v; }

	public void SetScale(float v) { m_Scale = v; }

	public override object GetVar(string name)
	{
		switch (name)
		{
			case "ID": return ID;
			case "NAME": return Name;
			case "VALUE": return Value;
			case "SCALE": return Scale;
		}
		return null;
	}

	public override void SetVar(string name, object val)
	{
		switch (name)
		{
			case "ID": SetID((int)val); break;
			case "NAME": SetName((string)val); break;
			case "VALUE": SetValue((int)val); break;
			case "SCALE": SetScale((float)val); break;
		}
	}

	public override Type GetVarType(string name)
	{
		switch (name)
		{
			case "ID": return typeof(int);
			case "NAME": return typeof(string);
			case "VALUE": return typeof(int);
			case "SCALE": return typeof(float);
		}
		return null;
	}

	public override string ToString()
	{
		return "ID:" + GetVar("ID") + " Name:" + GetVar("NAME") + " Value:" + GetVar("VALUE") + " Scale:" + GetVar("SCALE");
	}
}
