// Stand-in for the engine's GameObject, Component, Behaviour and MonoBehaviour (hierarchy, lookups, messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, keep, asset;
        Transform trans;

        public GameObject(string name)
        {
            objName = name;
            trans = new Transform();
            Attach(trans);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return trans; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return selfActive; } internal set { selfActive = value; } }

        public bool activeInHierarchy { get { return !destroyed && ActiveChain(false); } }

        // Active up the chain; a prefab (asset) root counts as inactive unless ignoreAsset.
        internal bool ActiveChain(bool ignoreAsset)
        {
            for (Transform t = trans; t != null; t = t.parent)
                if (!t.gameObject.selfActive || (t.gameObject.asset && !ignoreAsset)) return false;
            return true;
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            if (c is Transform) return;
            Engine.components.Add(c);
            if (Engine.building > 0) { c.deferred = true; Engine.deferred.Add(c); }
        }

        // Swaps the Transform for a subclass (RectTransform), keeping place and hierarchy.
        internal Transform ReplaceTransform(Type type)
        {
            Transform old = trans, t = (Transform)Activator.CreateInstance(type, true);
            t.gameObject = this;
            t.localPos = old.localPos; t.localRot = old.localRot; t.localScl = old.localScl;
            t.children.AddRange(old.children);
            foreach (Transform c in t.children) c.parentT = t;
            t.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
            comps[comps.IndexOf(old)] = t;
            old.destroyed = true;
            return trans = t;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return type.IsInstanceOfType(trans) ? trans : ReplaceTransform(type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.RefreshOne(c);
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in comps)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || ActiveChain(true)) Collect(trans, list, includeInactive);
            return list.ToArray();
        }

        /// <summary>
        /// GetComponents is internal on GameObject in this stub, unlike Unity, where it is public.
        /// It skips destroyed components and keeps the order in which they were attached.
        /// </summary>
        internal T[] GetComponents<T>() { return comps.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform c in t.children)
                if (includeInactive || c.gameObject.selfActive) Collect(c, list, includeInactive);
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, true, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, false, null, options); }
        /// <summary>
        /// This overload is internal in this stub, unlike Unity, where SendMessage with a value and
        /// options is public.
        /// </summary>
        internal void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, true, value, options); }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = path.Length - 1;
                while (i >= 0 && t != null && t.gameObject.objName == path[i]) { t = t.parent; i--; }
                if (i < 0 && (!rooted || t == null)) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no active object carries gives null, as in Unity. A tag that is not
            // defined also gives null in this stub, unlike Unity, which throws.
            return Engine.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObj;
        internal bool awoken, live, started, deferred, dying;

        public GameObject gameObject { get { return gameObj; } internal set { gameObj = value; } }
        public Transform transform { get { return gameObj?.transform; } }
        public string tag { get { return gameObj.tag; } set { gameObj.tag = value; } }

        public T GetComponent<T>() { return gameObj.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObj.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObj.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObj.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObj.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObj is not null) Engine.RefreshOne(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.now + time, frame = Engine.frame });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObj.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        // Stops the coroutines started by name; the game starts none by name, so none stop.
        public void StopCoroutine(string methodName) { }
    }
}
