/*
 * Groups extension methods used across the game: chainable list adds, text dumps of lists, arrays
 * and dictionaries, child searches by tag or name, reflection-based field listing, string parsing
 * with fallback defaults, and discovery of subclasses in the running assembly. The classes are
 * independent and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
#region Generic Extensions

public static class ListExtension
{
    /// <summary>
    /// The new list holds the clones rather than the original elements, so the copy is only as deep
    /// as each element's Clone.
    /// </summary>
    public static List<T> CloneMe<T>(this List<T> list) where T : ICloneable
    {
        List<T> newList = new List<T>();
        foreach (T t in list)
        {
            newList.Add((T)t.Clone());
        }
        return newList;
    }

    /// <summary>
    /// A List&lt;int&gt; holding 7 and 9 gives "List:System.Int32,Count :2", then the lines "0:7"
    /// and "1:9", then a trailing newline.
    /// </summary>
    public static string ToText<T>(this List<T> original)
    {
        string result = "List:" + typeof(T).ToString() + ",Count :" + original.Count;
        for (int i = 0; i < original.Count; i++)
        {
            result += "\n" + i + ":" + original[i].ToString(); ;
        }
        result += "\n";
        return result;
    }

    /// <summary>
    /// Returns the same list so that calls can be chained, as in
    /// list.AddElement(a).AddElementIf(flag, b).
    /// </summary>
    public static List<T> AddElement<T>(this List<T> list, T item)
    {
        list.Add(item);
        return list;
    }

    public static List<T> AddElementIf<T>(this List<T> list, bool condition, T item)
    {
        if (condition)
        {
            list.Add(item);
        }
        return list;
    }

    public static List<T> AddElementRange<T>(this List<T> list, IEnumerable<T> items)
    {
        list.AddRange(items);
        return list;
    }

    public static List<T> AddElementRangeIf<T>(this List<T> list, bool condition, IEnumerable<T> items)
    {
        if (condition)
        {
            list.AddRange(items);
        }
        return list;
    }
}
public static class ArrayExtension
{
    /// <summary>
    /// Uses the same format as the list version, and the header still reads "List".
    /// </summary>
    public static string ToText<T>(this T[] original)
    {
        string result = "List:" + typeof(T).ToString() + ",Count :" + original.Length;
        for (int i = 0; i < original.Length; i++)
        {
            result += "\n" + i + ":" + original[i].ToString(); ;
        }
        result += "\n";
        return result;
    }
}
#endregion

#region Gameobject Extensions
public static class TransformExtenstions
{
    /// <summary>
    /// Looks only at direct children, not deeper descendants. It returns GetComponent&lt;T&gt; from
    /// the first child that has the tag, which can be null even if a later tagged child has a T.
    /// </summary>
    public static T FindComponentInChildWithTag<T>(this GameObject parent, string tag) where T : Component
    {
        Transform transform = parent.transform;
        foreach (Transform item in transform)
        {
            if (item.tag == tag)
            {
                return item.GetComponent<T>();
            }
        }
        return null;
    }
    /// <summary>
    /// Looks only at direct children and returns an empty list, not null, when nothing matches.
    /// </summary>
    public static List<GameObject> FindInChildWithTag(this GameObject parent, string tag)
    {
        Transform transform = parent.transform;
        List<GameObject> goList = new List<GameObject>();
        foreach (Transform item in transform)
        {
            if (item.tag == tag)
            {
                goList.Add(item.gameObject);

            }
        }
        return goList;
    }
    /// <summary>
    /// GetComponentsInChildren includes the object itself and its active descendants, and the first
    /// Transform whose name matches is returned.
    /// </summary>
    public static GameObject FindInChildren(this GameObject go, string name)
    {
        foreach (Transform t in go.GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.name == name)
            {
                return t.gameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// Get the component from the hierarchy,Incase of multiple components we are returning the 1 st component
    /// </summary>
    public static T FindComponentsInChildren<T>(this GameObject aGo, string a_strGoName) where T : Component
    {
        // Passing true also searches inactive objects. The first component whose GameObject has
        // the given name wins, and a miss is logged and returns null.
        T component = (aGo.GetComponentsInChildren<T>(true)).FirstOrDefault(item => item.gameObject.name == a_strGoName);
        if (component == null)
        {
            DebugUtils.Log("FindComponentsInChildren::Could not find component in hierarchy name = " + a_strGoName);
        }
        return component;
    }
}

#endregion

#region Enum Extensions
public static class EnumExtensions
    {
        public static int ToInt(this Enum enumValue)
        {
            return Convert.ToInt32(enumValue);
        }
    }
#endregion

#region Object Extensions
public static class ObjectExtension
    {
        /// <summary>
        /// GetFields with no flags lists only public instance fields. Each one becomes a "Name:
        /// value" line after the type name, and properties are not listed.
        /// </summary>
        public static string FieldsList(this object obj)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(obj.GetType().ToString());
            FieldInfo[] infos = (obj.GetType()).GetFields();
            foreach (var item in infos)
            {
                sb.AppendLine(item.Name + ": " + item.GetValue(obj));
            }

            return sb.ToString();
        }
    }
#endregion

#region Dictionary Extensions
public static class DictionaryExtension
    {
        public static string ToText<T>(this Dictionary<string, T> dictionary)
        {
            string strRes = "Count:" + dictionary.Count + "\n";
            foreach (KeyValuePair<string, T> item in dictionary)
            {
                strRes += String.Format("Key = {0}, Value = {1}\n", item.Key, item.Value);
            }
            return strRes;
        }
    }
#endregion

#region String Extensions
public static class stringExtensions
    {
        #region public functions
        /// <summary>
        /// Reads the array as alternating key and value: {"a","1","b","2"} gives a→1 and b→2. An
        /// odd length logs a warning and returns an empty dictionary, and a null or empty array
        /// also returns an empty one. A repeated key makes Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, string> ToDict(this string[] param)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (param != null && param.Length > 0)
            {
                if (param.Length % 2 == 0)
                {
                    for (int i = 0; i < param.Length; i = i + 2)
                    {
                        dict.Add(param[i], param[i + 1]);
                    }
                }
                else
                {
                    Debug.LogWarning("Invalid no of params :" + param.Length);
                }
            }
            return dict;
        }

        public static bool IsNotNullOrEmpty(this string input)
        {
            return !string.IsNullOrEmpty(input);
        }

        /// <summary>
        /// Every exception is swallowed, so null, empty, non-numeric or overflowing text all return
        /// defaultInt: "12" gives 12, while "abc" gives the default.
        /// </summary>
        public static int ToInt(this string number, int defaultInt)
        {
            int returnResult = defaultInt;
            try
            {
                if (!string.IsNullOrEmpty(number))
                {
                    returnResult = Convert.ToInt32(number);
                }
            }
            catch { }
            return returnResult;
        }
        /// <summary>
        /// Convert.ToBoolean accepts "true" or "false" in any case; any other text falls back to
        /// defaultVal.
        /// </summary>
        public static bool ToBool(this string bbool, bool defaultVal)
        {
            bool returnResult = defaultVal;
            try
            {
                if (!string.IsNullOrEmpty(bbool))
                {
                    returnResult = Convert.ToBoolean(bbool);
                }
            }
            catch { }
            return returnResult;
        }
        #endregion
    }
#endregion

#region Assembly Extensions
public static class AssemblyExtension
    {
        /// <summary>
        /// Scans only the executing assembly. IsSubclassOf also matches indirect subclasses and
        /// excludes T itself.
        /// </summary>
        public static Type[] GetAllSubClasses<T>() where T : class
        {
            Type[] assemblyTypes = Assembly.GetExecutingAssembly().GetTypes();
            Type[] derivedTypes = assemblyTypes.Where(type => type.IsSubclassOf(typeof(T))).ToArray();
            return derivedTypes;
        }
    }
#endregion
