using System.Reflection;
using UnityEngine;

/// <summary>
/// One live instance of T, found in the scene or created on a new GameObject when first asked for.
/// A subclass may declare a private OnAwake, which runs when the instance awakes.
/// </summary>
public class SingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    private bool doNotDestroyOnLoad;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    public bool DoNotDestroyOnLoad
    {
        get
        {
            return doNotDestroyOnLoad;
        }
        set
        {
            doNotDestroyOnLoad = value;
            if (value)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
    }

    protected virtual void Awake()
    {
        MethodInfo onAwake = GetType().GetMethod("OnAwake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (onAwake != null)
        {
            onAwake.Invoke(this, null);
        }
    }
}
