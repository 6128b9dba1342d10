// Stand-in for the engine's player loop: object registry, lifecycle messages, coroutines, Invoke, destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // A yield value that holds its coroutine while KeepWaiting (WWW, AsyncOperation).
    internal interface IYieldWait
    {
        /// <summary>
        /// Each Frame call advances the frame count, time and input, then runs queued Start calls.
        /// When time moved, it runs FixedUpdate, a physics step and fixed-update coroutines, then
        /// Update, ordinary coroutine resumes, due Invokes, LateUpdate, OnGUI and end-of-frame
        /// coroutines. After that it destroys queued objects and performs any pending scene load.
        /// Message methods are found by reflection through base classes, private ones included, and
        /// cached per type and name. Loading a scene destroys roots that are not kept, runs the
        /// scene's builder, refreshes the components it deferred and broadcasts OnLevelWasLoaded.
        /// </summary>
        bool KeepWaiting { get; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitForFixedUpdate { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    internal static class Engine
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Component> deferred = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Component> startQueue = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        internal static int building, frame, pendingLevel = -1;
        static bool inFrame, loading;

        internal static void Reset()
        {
            // As when the player quits, live objects get OnDisable and OnDestroy, so static events let go of them.
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.asset && go.transform.parent == null) DestroyNow(go);
            foreach (GameObject go in objects) foreach (Component c in go.comps) c.destroyed = true;
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear(); components.Clear(); deferred.Clear(); pendingDestroy.Clear(); invokes.Clear();
            scenes.Clear(); routines.Clear(); startQueue.Clear(); AssetBundle.loaded.Clear(); bundleScenesLike = null;
            building = frame = 0; pendingLevel = -1; inFrame = loading = false;
        }

        // Brings a whole hierarchy's components in line with its active state (Awake, OnEnable, OnDisable).
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.comps.ToArray()) RefreshOne(c);
            foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void RefreshOne(Component c)
        {
            if (c.destroyed || c.deferred || c is Transform) return;
            GameObject go = c.gameObject;
            if (!c.awoken && !c.dying && go.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, "Awake", false, null);
            }
            bool want = !c.destroyed && !c.dying && go.activeInHierarchy && (!(c is Behaviour b) || b.isEnabled);
            if (want && !c.live)
            {
                c.live = true;
                if (!c.started && !startQueue.Contains(c)) startQueue.Add(c);
                Send(c, "OnEnable", false, null);
            }
            else if (!want && c.live)
            {
                c.live = false;
                Send(c, "OnDisable", false, null);
            }
            if (!go.activeInHierarchy || c.dying)
                foreach (Coroutine co in routines) if (co.owner == c) co.done = true;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length <= 1) list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        // Calls a message method (private too, base classes too) if the target has one; an IEnumerator result runs as a coroutine.
        internal static bool Send(object target, string name, bool hasArg, object arg)
        {
            MethodInfo pick = null;
            foreach (MethodInfo m in Methods(target.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
                if (ps.Length == 0 && pick == null) pick = m;
            }
            if (pick == null) return false;
            try
            {
                object result = pick.Invoke(target, pick.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator e && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
            }
            catch (Exception e) { LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            // Only the exception type, message and first stack line are logged, whereas Unity's
            // console shows the whole stack trace.
            string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " (" + at + ")" : ""));
        }

        internal static void SendMessage(GameObject go, string name, bool hasArg, object arg, SendMessageOptions options)
        {
            if (!go.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in go.comps.ToArray())
                if (!c.destroyed && Send(c, name, hasArg, arg)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void Broadcast(string name, bool hasArg = false, object arg = null)
        {
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c.gameObject.activeInHierarchy) Send(c, name, hasArg, arg);
        }

        static void CallLive(string name)
        {
            foreach (Component c in components.ToArray())
                if (c.live && c.started && !c.destroyed && Methods(c.GetType(), name).Length > 0) Send(c, name, false, null);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                Component[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (Component c in batch)
                    if (!c.destroyed && c.live && !c.started)
                    {
                        c.started = true;
                        Send(c, "Start", false, null);
                    }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            routines.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine to its next wait; a yielded IEnumerator runs nested.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.frame = frame;
                if (y is WaitForSeconds w) co.resumeAt = Time.now + w.seconds - 1e-6;
                return;
            }
        }

        // Resumes coroutines waiting for this point of the frame: 0 after FixedUpdate, 1 after Update, 2 at frame end.
        static void Resume(int phase)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                object w = co.wait;
                bool go = phase == 0 ? w is WaitForFixedUpdate : phase == 2 ? w is WaitForEndOfFrame
                    : !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame) && co.frame < frame
                      && (!(w is WaitForSeconds) || Time.now >= co.resumeAt)
                      && (!(w is Coroutine c) || c.done)
                      && (!(w is IYieldWait y) || !y.KeepWaiting);
                if (go) Step(co);
            }
            if (phase == 1)
                foreach (Coroutine co in routines.ToArray())
                    if (!co.done && co.wait is Coroutine c && c.done && co.frame < frame) Step(co);
            routines.RemoveAll(co => co.done);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.frame >= frame || Time.now < inv.due - 1e-6) continue;
                invokes.Remove(inv);
                if (inv.owner && !Send(inv.owner, inv.method, false, null))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Component>(true);
                foreach (Component c in all) { c.dying = true; RefreshOne(c); }
                foreach (Component c in all) if (c.awoken && !(c is Transform)) Send(c, "OnDestroy", false, null);
                go.transform.Reparent(null);
                foreach (Component c in all) { c.destroyed = true; c.gameObject.destroyed = true; }
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c)
            {
                c.dying = true;
                RefreshOne(c);
                if (c.awoken) Send(c, "OnDestroy", false, null);
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void Frame()
        {
            if (inFrame) return;
            inFrame = true;
            try
            {
                frame++;
                Time.Advance();
                Input.NextFrame();
                RunStarts();
                if (Time.deltaTime > 0f)
                {
                    // FixedUpdate and the physics step run once per frame whenever time advanced,
                    // whereas Unity runs them on a fixed timestep, zero or more times per frame.
                    CallLive("FixedUpdate");
                    try { Physics.Simulate(); } catch (Exception e) { LogException(e); }
                    Resume(0);
                }
                RunStarts();
                CallLive("Update");
                Resume(1);
                RunInvokes();
                RunStarts();
                CallLive("LateUpdate");
                // OnGUI is called once per frame here, whereas Unity calls it for each GUI event,
                // such as layout and repaint, so often more than once a frame.
                CallLive("OnGUI");
                Resume(2);
                while (pendingDestroy.Count > 0)
                {
                    Object[] batch = pendingDestroy.ToArray();
                    pendingDestroy.Clear();
                    foreach (Object o in batch) DestroyNow(o);
                }
                components.RemoveAll(c => c.destroyed);
            }
            catch (Exception e) { LogException(e); }
            finally { inFrame = false; }
            LoadPending();
        }

        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }

        // The scene a loaded bundle lists, added to the build list; built like the host's chosen scene, or empty without one.
        internal static string bundleScenesLike;

        internal static int BundleScene(string name)
        {
            int like = bundleScenesLike == null ? -1 : SceneIndex(bundleScenesLike);
            scenes.Add((name, like < 0 ? () => { } : scenes[like].build));
            return scenes.Count - 1;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLevel = index;
            if (!inFrame) LoadPending();
        }

        // Replaces the scene: destroys what is not kept, builds the new one, awakens what the builder made, sends OnLevelWasLoaded.
        static void LoadPending()
        {
            if (loading) return;
            loading = true;
            try
            {
                while (pendingLevel >= 0)
                {
                    int index = pendingLevel;
                    pendingLevel = -1;
                    foreach (GameObject root in objects.ToArray())
                        if (!root.destroyed && root.transform.parent == null && !root.keep && !root.asset) DestroyNow(root);
                    Application.loadedLevelName = scenes[index].name;
                    building++;
                    try { scenes[index].build(); }
                    catch (Exception e) { LogException(e); }
                    finally { building--; }
                    if (building == 0)
                    {
                        Component[] made = deferred.ToArray();
                        deferred.Clear();
                        foreach (Component c in made) c.deferred = false;
                        foreach (Component c in made) RefreshOne(c);
                    }
                    Broadcast("OnLevelWasLoaded", true, index);
                    components.RemoveAll(c => c.destroyed);
                }
            }
            finally { loading = false; }
        }

        // Runs host-side input handling as if inside a frame: a scene load it asks for happens when it returns.
        internal static void Handle(Action action)
        {
            bool was = inFrame;
            inFrame = true;
            try { action(); }
            catch (Exception e) { LogException(e); }
            finally { inFrame = was; }
            if (!inFrame) LoadPending();
        }

        internal static void Pause(bool paused)
        {
            Handle(() => { Broadcast("OnApplicationPause", true, paused); Broadcast("OnApplicationFocus", true, !paused); });
        }
    }
}
