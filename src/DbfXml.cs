using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads Dbf tables from XML laid out as
/// &lt;Dbf&gt;&lt;Record&gt;&lt;Field column="ID"&gt;1&lt;/Field&gt;...&lt;/Record&gt;...&lt;/Dbf&gt;,
/// each value converted to its column's type.
/// </summary>
public static class DbfXml
{
    /// <summary>
    /// Loads the table file at path; a path without extension gets ".xml".
    /// </summary>
    public static bool Load(string path, IDbf dbf)
    {
        string file = Path.HasExtension(path) ? path : path + ".xml";
        if (!File.Exists(file))
        {
            Debug.LogError("DbfXml.Load() - file not found: " + file);
            return false;
        }
        return Read(File.ReadAllText(file), dbf);
    }

    public static bool Read(string xmlText, IDbf dbf)
    {
        try
        {
            foreach (XElement recordNode in XDocument.Parse(xmlText).Root.Elements("Record"))
            {
                DbfRecord record = dbf.CreateNewRecord();
                foreach (XElement field in recordNode.Elements("Field"))
                {
                    string column = (string)field.Attribute("column");
                    Type type = record.GetVarType(column);
                    if (type == null)
                    {
                        Debug.LogError("DbfXml.Read() - unknown column " + column + " in " + dbf.GetRecordType().Name);
                        return false;
                    }
                    record.SetVar(column, Convert.ChangeType(field.Value, type, CultureInfo.InvariantCulture));
                }
                dbf.AddRecord(record);
            }
            return true;
        }
        catch (Exception e) when (e is XmlException || e is FormatException || e is OverflowException)
        {
            Debug.LogError("DbfXml.Read() - bad xml: " + e.Message);
            return false;
        }
    }
}
