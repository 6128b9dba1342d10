using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a generic dbf data set resource class with helper methods for 
/// accessing individual records.  It is meant to contain dbf records of 
/// a single type (as indicated by the generics), but multiple instances 
/// of this class may be created for multiple types of records.
/// </summary>
[Serializable]
public class Dbf<T> : IDbf where T : DbfRecord, new()
{
    [SerializeField]
    private string m_name;
    [SerializeField]
    private List<T> m_records = new List<T>();

    /// <summary>
    /// Not serialized. Null means nobody is told of added records.
    /// </summary>
    private RecordAddedListener m_recordAddedListener;

    public delegate void RecordAddedListener(T record);

    /// <summary>
    /// This constructor is only used by Read() and Load().
    /// </summary>
	/// <param name="name">this query returns records from this dbf filename</param>
    private Dbf(string name)
    {
        this.m_name = name;
    }

    /// <summary>
    /// This constructor is only used by Read() and Load().
    /// </summary>
    /// <param name="name">this query returns records from this dbf filename</param>
    /// <param name="listener">notified of new records as they are read from disk</param>
    private Dbf(string name, RecordAddedListener listener) :
        this(name)
    {
        this.m_recordAddedListener = listener;
    }

    /// <summary>
    /// Create a new dbf record from the underlying type
    /// of this Dbf<T>.
    /// </summary>
    public DbfRecord CreateNewRecord()
    {
        T newRecord = new T();
        return newRecord;
    }

    /// <summary>
    /// Add a record from another dbf data instance
    /// of the same type.
    /// </summary>
    /// <param name="record">the record to add</param>
    public void AddRecord(DbfRecord record)
    {
        T typedRecord = record as T;
        // The listener runs before the record is in the list, so a lookup made from inside it will
        // not find this record yet.
        if (m_recordAddedListener != null)
            m_recordAddedListener(typedRecord);
        m_records.Add(typedRecord);
    }

	/// <summary>
	/// Returns the type of record that this dbf is marshallng (i.e., typeof CollectionRecords)
	/// </summary>
	/// <returns>The record type.</returns>
	public Type GetRecordType()
	{
		return typeof(T);
	}

    /// <returns>all records of a given type</returns>
    public List<T> GetRecords()
    {
        return m_records;
    }

    /// <returns>all records of a given type, matching the given predicate</returns>
    public List<T> GetRecords(Predicate<T> predicate)
    {
        return m_records.FindAll(predicate);
    }

    /// <summary>
    /// Read in this resource assuming that it is a dbf xml file
    /// </summary>
    /// <returns>the data set, left empty if the resource could not be read</returns>
    public static Dbf<T> Read(string name, string xmlText, RecordAddedListener listener = null)
    {
        // prepare the data container
        Dbf<T> data = new Dbf<T>(name, listener);
        // The new instance is already empty. Clearing keeps Read and Load starting from the same
        // state.
        data.Clear();

        // read the resource as a dbf xml file
        if (!DbfXml.Read(xmlText, data))
        {
            // Drops any records added before the failure, so callers get an empty set rather than
            // a partial one.
            data.Clear();

            Debug.LogError(string.Format("Dbf.Load() - failed to load {0}", name));
        }
        return data;
    }

    /// <summary>
    /// Attempt to (re)load this resource
    /// </summary>
    /// <returns>the data set, left empty if the load failed</returns>
    public static Dbf<T> Load(string name, RecordAddedListener listener = null)
    {
        // The second argument is the asset path built from name, not XML text.
        return Load(name, GetAssetPath(name), listener);
    }

    private static Dbf<T> Load(string name, string path, RecordAddedListener listener = null)
    {
        // prepare the data container
        Dbf<T> data = new Dbf<T>(name, listener);
        data.Clear();

        // read the resource as a dbf xml file
        if (!DbfXml.Load(path, data))
        {
            data.Clear();

            Debug.LogError(string.Format("Dbf.Load() - failed to load {0}", name));
        }
        return data;
    }

    /// <returns>the name of this dbf (i.e. Collections, Cards)</returns>
    public string GetName()
    {
        return m_name;
    }

	/// <summary>
    /// Remove all records from the resource
    /// </summary>
    public void Clear()
    {
        m_records.Clear();
    }

    /// <returns>Gets the record with the specified ID, or null if no such record exists</returns>
    public T GetRecord(int id)
    {
        // Linear scan. With duplicate IDs, the first record in list order wins.
        return m_records.Find(r => r.ID == id);
    }

    public T GetRecord(Predicate<T> match)
    {
        return m_records.Find(match);
    }

    /// <returns>true if this record ID is found in the dbf</returns>
    public bool HasRecord(int id)
    {
        return GetRecord(id) != null;
    }

    public bool HasRecord(Predicate<T> match)
    {
        return GetRecord(match) != null;
    }

    /// <summary>
    /// Replaces or adds the supplied record
    /// </summary>
    public void ReplaceRecord(T record)
    {
        // Only the first record with the same ID is replaced. A replacement is not reported to the
        // listener; an addition is, through AddRecord.
        int idx = m_records.FindIndex(r => r.ID == record.ID);
        if (idx == -1)
            AddRecord(record);
        else
            m_records[idx] = record;
    }
		
    public void RemoveRecordsWhere(Predicate<T> match)
    {
        List<int> indexes = null;
        // The predicate runs once per record before anything is removed. Example: with matches at
        // 1 and 3, removing index 1 first would shift the other match to 2.
        for (int i = 0; i < m_records.Count; ++i)
        {
            if (match(m_records[i]))
            {
                if (indexes == null)
                    indexes = new List<int>();
                indexes.Add(i);
            }
        }
        if (indexes != null)
        {
            // traverse in reverse so we don't invalidate indexes
            for (int i = indexes.Count - 1; i >= 0; --i)
            {
                int index = indexes[i];
                m_records.RemoveAt(index);
            }
        }
    }
	
    public override string ToString()
    {
        return "Name :" + m_name + " Records:" + m_records;
    }

    private static string GetAssetPath(string name)
    {
		return FileUtils.GetAssetPath(string.Format("DBF/{0}", name));
    }
}
