// Stand-in for the engine's animation, audio, camera, rendering and immediate-mode GUI types: state only, no drawing or sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private string state = "";
        private Dictionary<string, object> parameters;

        private void Remember(string name, object value)
        {
            if (parameters == null) parameters = new Dictionary<string, object>();
            parameters[name] = value;
        }
        public void SetTrigger(string name) { Remember(name, true); state = name; }
        public void ResetTrigger(string name) { Remember(name, false); }
        public void SetBool(string name, bool value) { Remember(name, value); if (value) state = name; }
        public void SetFloat(string name, float value) { Remember(name, value); }
        public void StartPlayback() { }
        /// <summary>
        /// The layer is ignored. The state is the name last set by SetTrigger or set true by
        /// SetBool, unlike Unity, which reports the state machine's real current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(state); }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;
        internal AnimatorStateInfo(string name) { this.name = name; }
        public bool IsName(string n) { return name == n; }
        public int fullPathHash
        {
            get
            {
                int h = unchecked((int)2166136261);
                foreach (char c in name ?? "") h = unchecked((h ^ c) * 16777619);
                return h;
            }
        }
    }

    public class AudioClip : Object
    {
        internal float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        private bool playing, paused;
        private float left;
        private float end;
        // A clip that does not loop plays for its length (a second for the blank clips), then stops.
        public bool isPlaying { get { return playing && (loop || Time.time < end); } }
        public void Play() { playing = true; paused = false; end = Time.time + (clip != null ? clip.length : 0f); }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (isPlaying) { playing = false; paused = true; left = end - Time.time; } }
        public void UnPause() { if (paused) { playing = true; paused = false; end = Time.time + left; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first active camera tagged MainCamera, else the first active camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject root in Host.Roots)
                    foreach (Camera c in root.GetComponentsInChildren<Camera>())
                    {
                        if (!c.enabled) continue;
                        if (c.tag == "MainCamera") return c;
                        if (first == null) first = c;
                    }
                return first;
            }
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[1];
        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; }
        }
        /// <summary>
        /// This is always true in this stub, unlike Unity, where it is true only while some camera
        /// can see the renderer.
        /// </summary>
        public bool isVisible { get { return true; } }
    }

    public class Material : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }

    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(); } }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void Box(Rect position, GUIContent content) { }
        public static void Label(Rect position, string text) { }
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 in this stub, unlike Unity, which reports the real
        /// screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }
}
