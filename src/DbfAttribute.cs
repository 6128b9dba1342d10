using System;
using System.Reflection;

/// <summary>
/// See the DbfRecord class below for more info.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class DbfFieldAttribute : Attribute
{
    public string m_varName;
    public string m_comment;

    public DbfFieldAttribute(string varName, string comment)
    {
        m_varName = varName;
        m_comment = comment;
    }
}

/// <summary>
/// Interface for any data used in our Dbf<T> data set resource class.
/// It contains the underlying data for a given dbf record (typically 
/// a row) of the underlying resource data file.
/// </summary>
public abstract class DbfRecord
{
    /// <summary>
    /// ID has no setter, so this is the only way to assign it. A new record's ID is 0 until set.
    /// </summary>
    public void SetID(int id)
    {
        m_ID = id;
    }

    /// <summary>
    /// Typically, a dbf resource file will have an underlying ordering or ID
    /// of each record.  This is a unique identifier per record (row), and it
    /// should not be an index into an array.
    /// </summary>
    [DbfField("ID", "a unique ID for each record")]
    public int ID { get { return m_ID; } }
    private int m_ID;

    /// <returns>the value of the named field</returns>
    public abstract object GetVar(string varName);
    public abstract void SetVar(string varName, object value);
    public abstract Type GetVarType(string varName);

    /// <summary>
    /// Search this record for a DbfFieldAttribute on the property.
    /// </summary>
    public DbfFieldAttribute GetDbfFieldAttribute(string propertyName)
    {
        // Only public instance properties are found, matched case-sensitively by name. An unknown
        // name yields null.
        PropertyInfo propInfo = GetType().GetProperty(propertyName);
        if (propInfo != null)
        {
            // Inherited attributes count too, and only the first one found is returned.
            object[] attributes = propInfo.GetCustomAttributes(typeof(DbfFieldAttribute), true);
            if (attributes.Length > 0)
                return (DbfFieldAttribute)attributes[0];
        }
        return null;
    }
}
