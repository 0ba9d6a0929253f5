// The host's part: loads a scene, runs its frames and carries out a player's typed commands
// (tap, flick, slide, wait, pause, resume, show).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    // What each coming frame does to the pointer (null: nothing), or just a frame to wait.
    static readonly Queue<Action> s_Frames = new Queue<Action>();

    public static bool busy { get { return s_Frames.Count > 0; } }

    public static void start(string scene)
    {
        Engine.sceneBuilder = Scenes.build;
        Engine.loadScene(scene);
    }

    /// Runs one frame, with the pointer move that a command planned for it.
    public static void step()
    {
        if (s_Frames.Count > 0) s_Frames.Dequeue()?.Invoke();
        Engine.frame();
    }

    /// Runs a command and the frames it plans, unpaced (as the tests do); returns what it prints.
    public static string command(string line)
    {
        string output = execute(line);
        while (busy) step();
        return output;
    }

    static string path(GameObject g)
    {
        return g.transform.parent == null ? g.name : path(g.transform.parent.gameObject) + "/" + g.name;
    }

    static IEnumerable<GameObject> active()
    {
        List<GameObject> all = new List<GameObject>();
        foreach (GameObject root in Engine.sceneObjects().Where(g => g.transform.parent == null)) walk(root, all);
        return all;
    }

    static void walk(GameObject g, List<GameObject> all)
    {
        if (!g.activeInHierarchy) return;
        all.Add(g);
        // A panel kept below the screen shows nothing of its own.
        if (((RectTransform)g.transform).anchoredPosition.y <= -1000f) return;
        foreach (Transform child in g.transform) walk(child.gameObject, all);
    }

    /// The object whose path is name or ends with "/" + name; "name#N" takes the Nth of them.
    static T find<T>(string name) where T : Component
    {
        int hash = name.LastIndexOf('#'), index = 1;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
        return active().Where(g => path(g) == name || path(g).EndsWith("/" + name)).Select(g => g.GetComponent<T>()).Where(c => c != null).Skip(index - 1).FirstOrDefault();
    }

    /// Carries out one command line; the frames it needs run on the next steps.
    public static string execute(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        float[] n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        switch (w[0])
        {
            case "tap":
                if (w.Length < 2) break;
                s_Frames.Enqueue(null);
                Button button = find<Button>(w[1]);
                if (button != null)
                {
                    if (!button.interactable) return w[1] + " cannot be tapped now";
                    button.onClick.Invoke();
                    return "";
                }
                ToggleSwitch toggle = find<ToggleSwitch>(w[1]);
                if (toggle == null) return "no button or switch " + w[1] + " on screen";
                toggle.toggle();
                return "";
            case "flick":
                if (n.Length < 4 || n.Any(float.IsNaN)) break;
                // Press, move over five frames, release while still moving.
                for (int i = 0; i <= 6; i++)
                {
                    Vector3 p = new Vector3(n[0] + (n[2] - n[0]) * i / 6f, n[1] + (n[3] - n[1]) * i / 6f, 0f);
                    bool pressed = i < 6;
                    s_Frames.Enqueue(() => Input.setMouse(p, pressed));
                }
                s_Frames.Enqueue(null);
                return "";
            case "slide":
                if (n.Length < 2 || float.IsNaN(n[1])) break;
                Slider slider = find<Slider>(w[1]);
                if (slider == null) return "no slider " + w[1] + " on screen";
                slider.value = n[1];
                s_Frames.Enqueue(null);
                return "";
            case "wait":
                if (n.Length < 1 || float.IsNaN(n[0])) break;
                for (int i = 0; i < (int)(n[0] * 30f); i++) s_Frames.Enqueue(null);
                return "";
            case "pause":
            case "resume":
                Engine.pause(w[0] == "pause");
                return "";
            case "show":
                return show();
        }
        return "commands: tap PATH | flick X1 Y1 X2 Y2 | slide PATH VALUE | wait SECONDS | pause | resume | show";
    }

    /// Every active object with its text, sprite, switch or slider value; tappable ones marked [tap].
    public static string show()
    {
        StringBuilder s = new StringBuilder();
        foreach (GameObject g in active())
        {
            s.Append(path(g));
            Button button = g.GetComponent<Button>();
            if (button != null) s.Append(button.interactable ? " [tap]" : " [cannot tap]");
            ToggleSwitch toggle = g.GetComponent<ToggleSwitch>();
            if (toggle != null) s.Append(" [tap] switch " + (toggle.isOn ? "on" : "off"));
            Slider slider = g.GetComponent<Slider>();
            if (slider != null) s.Append(" slider " + slider.value);
            Text text = g.GetComponent<Text>();
            if (text != null && text.text != "") s.Append(" \"" + text.text.Replace("\n", " / ") + "\"");
            Image image = g.GetComponent<Image>();
            if (image != null && image.sprite != null) s.Append(" sprite " + image.sprite.name);
            RawImage raw = g.GetComponent<RawImage>();
            if (raw != null && raw.texture != null) s.Append(" texture " + raw.texture.name);
            Vector2 at = ((RectTransform)g.transform).anchoredPosition;
            if (at.y <= -1000f) s.Append(" (below the screen)");
            s.AppendLine();
        }
        return s.ToString();
    }
}
