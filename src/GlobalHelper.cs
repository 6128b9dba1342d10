using UnityEngine;

/// <summary>
/// Small scene helpers shared by game scripts.
/// </summary>
public static class GlobalHelper
{
    /// <summary>
    /// The first descendant of parent (at any depth) with that name, or null.
    /// </summary>
    public static GameObject FindChildGameObject(Transform parent, string name, bool includeInactive)
    {
        foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
        {
            if (child != parent && child.name == name)
            {
                return child.gameObject;
            }
        }
        return null;
    }
}
