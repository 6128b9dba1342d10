// Stands in for the SDKs' hand-off to Unity's main thread: a hidden object whose Update runs plugin work on the game loop.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

internal class PluginLoop : MonoBehaviour
{
    static PluginLoop current;
    readonly List<Func<bool>> jobs = new List<Func<bool>>();

    /// <summary>The live runner; a new one after the engine was reset.</summary>
    internal static PluginLoop Get()
    {
        if (!current)
        {
            GameObject go = new GameObject("[Plugins]");
            DontDestroyOnLoad(go);
            current = go.AddComponent<PluginLoop>();
        }
        return current;
    }

    /// <summary>The plugin component T on the hidden object, added when missing.</summary>
    internal static T Component<T>() where T : Component
    {
        T c = Get().GetComponent<T>();
        return c ? c : Get().gameObject.AddComponent<T>();
    }

    /// <summary>Runs the action in a coming frame's Update.</summary>
    internal static void Post(Action action)
    {
        Get().jobs.Add(() => { action(); return true; });
    }

    /// <summary>Calls the job every frame until it returns true.</summary>
    internal static void Until(Func<bool> job)
    {
        Get().jobs.Add(job);
    }

    void Update()
    {
        int n = jobs.Count;
        for (int i = 0; i < n && jobs.Count > 0; i++)
        {
            Func<bool> job = jobs[0];
            jobs.RemoveAt(0);
            if (!job())
                jobs.Add(job);
        }
    }
}
