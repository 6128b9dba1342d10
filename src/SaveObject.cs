using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Saves C# Objects as JSON string in PlayerPrefs.
/// </summary>
public class SaveObject<T>  where T : class, new()
{

    /// <summary>
    /// The pref key.
    /// </summary>
    string PrefKey = string.Empty;
    string StoredObj = string.Empty;
    string json = string.Empty;

    /// <summary>
    /// Must be called before Save or GetObj; with an empty key both only log a warning.
    /// </summary>
    public void Init(string a_prefKey)
    {
        PrefKey = a_prefKey;
    }

    /// <summary>
    /// Saves a C# Object
    /// </summary>
    /// <param name="obj">Object to save.</param>
    public void Save(T obj)
    {
        if (PrefKey.IsNotNullOrEmpty())
        {
            // Replaces any value stored under the same key.
            json = JsonWriter.Serialize(obj);
            PlayerPrefs.SetString(PrefKey, json);
                
        }
        else
        {
            DebugUtils.LogWarning("SaveObj::" + typeof(T).ToString() + " Pref key not set");
        }
    }

    /// <summary>
    /// Load a C# object
    /// </summary>
    /// <returns>The stored object, or a new one if nothing is stored.</returns>
    public T GetObj()
    {
        // Neither a missing key nor an empty stored string returns null; both paths return a new T
        // instead.
        T items = null;
        if (PrefKey.IsNotNullOrEmpty())
        {
            json = PlayerPrefs.GetString(PrefKey, string.Empty);
            if (json.IsNotNullOrEmpty())
            {
                items = JsonReader.Deserialize<T>(json);
            }
            else
            {
                items = new T();
                DebugUtils.LogWarning("SaveObj::"+typeof(T).ToString()+" get string not set");
            }
        }
        else
        {
            items = new T();
            DebugUtils.LogWarning("SaveObj::" + typeof(T).ToString() + " Pref key not set");
        }        
        return items;
    }

}
