/*
 * A named, serializable list of GameObjects that Unity can store inside assets such as level data.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameObjectContainer 
{
    public string Name;    
    public List<GameObject> m_Gos = new List<GameObject>();
    public GameObjectContainer()
    {
    }
    public GameObjectContainer(string name, List<GameObject> a_gos)
    {
        Name = name;
        // Keeps the caller's list itself rather than a copy.
        m_Gos = a_gos;
    }
}
