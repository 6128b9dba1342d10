// Stand-in for the Unity player's own side: the Player and the tests register scenes, step frames and queue input here.
using System;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        public static bool QuitRequested { get; set; }

        // The live root GameObjects, in creation order (prefabs excluded).
        public static GameObject[] Roots
        {
            get { return Engine.objects.Where(go => !go.destroyed && !go.asset && go.transform.parent == null).ToArray(); }
        }

        // A fresh engine: no objects, scenes, time, input or quit request; PlayerPrefs read again from their file.
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Random.Reset();
            Resources.assets.Clear();
            PlayerPrefs.Load();
            Application.loadedLevelName = "";
            AudioListener.volume = 1f;
            QuitRequested = false;
        }

        // Scenes get build indices in registration order; the builder's new objects awake after it returns.
        public static void RegisterScene(string name, Action build) { Engine.scenes.Add((name, build)); }

        // The scenes that loaded asset bundles list are built by the builder registered under this name.
        public static void RegisterBundleScenes(string builtLike) { Engine.bundleScenesLike = builtLike; }

        public static void LoadFirstScene()
        {
            Application.LoadLevel(0);
            Frame();
        }

        public static void Frame() { Engine.Frame(); }

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Engine.Frame();
        }

        public static void Run(float seconds) { Frames((int)Math.Round(seconds / FrameTime)); }

        public static void QueueKey(KeyCode key) { Input.queuedKeys.Add(key); }

        public static void QueueTouches(params Touch[][] frames)
        {
            foreach (Touch[] f in frames) Input.queuedTouches.Enqueue(f ?? new Touch[0]);
        }

        // Invokes onClick of the last made active, interactable Button of that name.
        public static bool Click(string name)
        {
            Button b = Last<Button>(name, x => x.IsInteractable());
            if (b == null) return false;
            Engine.Handle(() => b.onClick.Invoke());
            return true;
        }

        // Flips isOn of the last made active Toggle of that name.
        public static bool Toggle(string name)
        {
            Toggle t = Last<Toggle>(name, x => true);
            if (t == null) return false;
            Engine.Handle(() => t.isOn = !t.isOn);
            return true;
        }

        // Sets the value of the last made active Slider of that name, as a drag would.
        public static bool Slide(string name, float value)
        {
            Slider s = Last<Slider>(name, x => true);
            if (s == null) return false;
            Engine.Handle(() => s.value = value);
            return true;
        }

        static T Last<T>(string name, Func<T, bool> ok) where T : Component
        {
            return Engine.objects.Where(go => go.objName == name && go.activeInHierarchy)
                .Select(go => go.GetComponent<T>()).LastOrDefault(c => c != null && ok(c));
        }

        // Marks a GameObject as a prefab: kept out of the scene (no messages, not found, survives loads); its clones are live.
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            go.transform.Reparent(null);
            Engine.Refresh(go);
            return go;
        }

        // Puts an asset (a prefab made with Prefab) in the game's Resources under that path, for Resources.Load.
        public static void Resource(string path, Object asset) { Resources.assets[path] = asset; }

        // Sends OnApplicationPause(paused) and OnApplicationFocus(!paused), as when the app leaves or returns to the foreground.
        public static void Pause(bool paused) { Engine.Pause(paused); }
    }
}
