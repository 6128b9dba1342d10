/*
 * An asset that holds named groups of prefabs and returns them by name or index. The container
 * lookups return null when a group is missing. The GetPrefabs calls turn a miss into an empty
 * array, and otherwise copy the group's list into a new array.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelDataScriptableObject : ScriptableObject
{
    public List<GameObjectContainer> levelDataContainer = new List<GameObjectContainer>();

    public GameObjectContainer GetContainer(string name)
    {
        return levelDataContainer.Find(item => ((item.Name == name) || (item.Name.Equals(name))));
    }
    public GameObjectContainer GetContainer(int index)
    {
        // Any index out of range, including a negative one, gives null instead of throwing.
        if (index >= 0 && index < levelDataContainer.Count)
            return levelDataContainer[index];
        return null;
    }
    public GameObject[] GetPrefabs(int index)
    {
        List<GameObject> gos = new List<GameObject>();

        GameObjectContainer goc = GetContainer(index);
        if (goc != null)
        {
            gos.AddRange(goc.m_Gos);
        }
        return gos.ToArray();
    }

    public GameObject[] GetPrefabs(string name)
    {
        List<GameObject> gos = new List<GameObject>();

        GameObjectContainer goc = GetContainer(name);
        if (goc != null)
        {
            gos.AddRange(goc.m_Gos);
        }
        return gos.ToArray();
    }

    public void AddGOC(string name, List<GameObject> a_gos)
    {
        levelDataContainer.Add(new GameObjectContainer(name, a_gos));
    }
}
