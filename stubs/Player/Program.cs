// Stand-in for the Unity player: opens the game's first scene, runs frames and reads one command a line.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        Host.Reset();
        Scenes.Register();
        Host.LoadFirstScene();
        Host.Run(1f);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Command(line.Trim()))
                Console.WriteLine("unknown or impossible: " + line);
        }
        return 0;
    }

    /// <summary>Runs one Player command; false when it could not be done.</summary>
    public static bool Command(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        string arg = w.Length > 1 ? w[1] : "";
        bool ok = true;
        switch (w[0])
        {
            case "click": ok = Host.Click(arg); break;
            case "toggle": ok = Host.Toggle(arg); break;
            case "slide": ok = Slide(arg); break;
            case "key": if (arg == "escape") Host.QueueKey(KeyCode.Escape); else ok = false; break;
            case "swipe": if (arg == "up" || arg == "down") Swipe(arg == "up" ? 1 : -1); else ok = false; break;
            case "hold": Hold(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
            case "wait": Host.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return true;
            case "look": Console.Write(Look()); return true;
            case "quit": Host.QuitRequested = true; return true;
            default: return false;
        }
        Host.Run(0.2f);
        return ok;
    }

    /// <summary>`slide NAME VALUE`: sets the value of the visible slider of that name.</summary>
    static bool Slide(string arg)
    {
        int cut = arg.LastIndexOf(' ');
        float value;
        return cut > 0 && float.TryParse(arg.Substring(cut + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)
            && Host.Slide(arg.Substring(0, cut), value);
    }

    static Touch T(TouchPhase phase, Vector2 pos, Vector2 delta)
    {
        Touch t = new Touch();
        t.fingerId = 0; t.phase = phase; t.position = pos; t.deltaPosition = delta;
        return t;
    }

    /// <summary>A quick vertical swipe of a finger: down, two moves, up.</summary>
    public static void Swipe(int dir)
    {
        Vector2 p = new Vector2(640, 360), d = new Vector2(0, 120 * dir);
        Vector2 p1 = new Vector2(640, 360 + 120 * dir), p2 = new Vector2(640, 360 + 240 * dir);
        Host.QueueTouches(new[] { T(TouchPhase.Began, p, Vector2.zero) }, new[] { T(TouchPhase.Moved, p1, d) },
            new[] { T(TouchPhase.Moved, p2, d) }, new[] { T(TouchPhase.Ended, p2, Vector2.zero) });
    }

    /// <summary>A finger held still for the given seconds, then lifted.</summary>
    public static void Hold(float seconds)
    {
        Vector2 p = new Vector2(640, 360);
        int frames = Math.Max(1, (int)(seconds / Host.FrameTime));
        var list = new System.Collections.Generic.List<Touch[]> { new[] { T(TouchPhase.Began, p, Vector2.zero) } };
        for (int i = 0; i < frames; i++) list.Add(new[] { T(TouchPhase.Stationary, p, Vector2.zero) });
        list.Add(new[] { T(TouchPhase.Ended, p, Vector2.zero) });
        Host.QueueTouches(list.ToArray());
        Host.Run(seconds);
    }

    /// <summary>The screens and popups shown, with their texts, buttons, toggles and sliders; the runner's character and named sounds played.</summary>
    public static string Look()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in Host.Roots)
            Walk(root.transform, sb, false);
        GameObject runner = GameObject.FindGameObjectWithTag(Tags.Player);
        CharacterSpawner spawner = runner != null ? runner.GetComponentInChildren<CharacterSpawner>() : null;
        if (spawner != null && spawner.transform.childCount > 0)
            sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "[Runner] {0} at x {1:0.0}, y {2:0.0}",
                spawner.transform.GetChild(0).name, runner.transform.position.x, runner.transform.position.y));
        foreach (GameObject root in Host.Roots)
            foreach (AudioSource a in root.GetComponentsInChildren<AudioSource>())
                if (a.isPlaying) sb.AppendLine("[Audio] " + a.name + " playing" + (a.mute ? ", muted" : "")
                    + (AudioListener.volume < 1f ? ", volume " + AudioListener.volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : "")
                    + (a.clip != null && !string.IsNullOrEmpty(a.clip.name) ? " (" + a.clip.name + ")" : ""));
        return sb.ToString();
    }

    static void Walk(Transform t, StringBuilder sb, bool inPanel)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy) return;
        var screen = go.GetComponent<Privador.UI.UIScreen>();
        bool panel = screen != null || go.GetComponent<Privador.UI.UIPopUpManager>() != null || go.GetComponent<ConfirmationScreen>() != null || go.GetComponent<InformationScreen>() != null;
        if (screen != null) sb.AppendLine("[" + screen.screenID + "] " + go.name);
        else if (panel) sb.AppendLine("[Popup] " + go.name);
        if (inPanel || panel)
        {
            var text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text) && go.GetComponent<Button>() == null && (t.parent == null || t.parent.GetComponent<Button>() == null))
                sb.AppendLine("  \"" + text.text.Replace("\n", " / ") + "\"");
            var button = go.GetComponent<Button>();
            if (button != null && button.interactable)
            {
                var label = go.GetComponentInChildren<Text>();
                sb.AppendLine("  [" + go.name + "]" + (label != null && label.text != go.name && !string.IsNullOrEmpty(label.text) ? " " + label.text : ""));
            }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) sb.AppendLine("  <" + go.name + ": " + (toggle.isOn ? "on" : "off") + ">");
            var slider = go.GetComponent<Slider>();
            if (slider != null) sb.AppendLine("  <" + go.name + ": " + slider.value.ToString("0.##") + ">");
        }
        for (int i = 0; i < t.childCount; i++)
            Walk(t.GetChild(i), sb, inPanel || panel);
    }
}
