// Stand-in for the phone: typed touch, tilt and time commands, and a text dump of the active UI (an image's place in its parent when not at its centre).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class Device
    {
        const string Usage = "usage: click <path> | drag <path> dx dy | tilt x y | wait <s> | frames <n> | screen | quit";

        static TextWriter Out => output ?? Console.Out;
        static TextWriter output;

        public static void Run(TextReader input, TextWriter output)
        {
            Device.output = output;
            try
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    if (!Execute(line)) break;
                }
                Engine.Quit();
            }
            finally
            {
                output.Flush();
                Device.output = null;
            }
        }

        public static bool Execute(string line)
        {
            Out.WriteLine("> " + line);
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string cmd = w.Length > 0 ? w[0].ToLowerInvariant() : "";
            string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
            switch (cmd)
            {
                case "quit" when w.Length == 1:
                    return false;
                case "click" when w.Length >= 2:
                    Click(rest);
                    return true;
                case "drag" when w.Length >= 4 && Num(w[w.Length - 2], out float dx) && Num(w[w.Length - 1], out float dy):
                    Drag(string.Join(" ", w, 1, w.Length - 3), new Vector2(dx, dy));
                    return true;
                case "tilt" when w.Length == 3 && Num(w[1], out float x) && Num(w[2], out float y):
                    float z = Input.acceleration.z;
                    Input.acceleration = new Vector3(x, y, z != 0f ? z : -1f);
                    return true;
                case "wait" when w.Length == 2 && Num(w[1], out float s):
                    Engine.Wait(s);
                    return true;
                case "frames" when w.Length == 2 && int.TryParse(w[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n):
                    Engine.Frames(n);
                    return true;
                case "screen" when w.Length == 1:
                    PrintScreen();
                    return true;
            }
            Out.WriteLine(Usage);
            return true;
        }

        static bool Num(string s, out float v) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);

        static void Click(string path)
        {
            GameObject go = Target(path);
            if (go == null) return;
            var e = new PointerEventData();
            // Unity's input module sends pointer-up to the object that took pointer-down (or, if
            // none did, to the nearest click handler), and it sends a click only if that object is
            // also the nearest click handler; here each event is looked up the hierarchy on its
            // own.
            bool handled = Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
            handled |= Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
            handled |= Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
            if (!handled) Out.WriteLine($"(nothing on {path} takes a click)");
            Engine.Frame();
        }

        // A finger goes down, moves by (dx, dy) in one step and lifts: down, begin, drag, up, end.
        static void Drag(string path, Vector2 delta)
        {
            GameObject go = Target(path);
            if (go == null) return;
            var e = new PointerEventData();
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
            // Unity's input module begins a drag only once the pointer has moved past the event
            // system's drag threshold, then sends a drag on each frame it moves; here one command
            // gives exactly one begin and one drag, whatever the delta.
            bool handled = Send<IBeginDragHandler>(go, h => h.OnBeginDrag(e));
            e.delta = delta;
            handled |= Send<IDragHandler>(go, h => h.OnDrag(e));
            e.delta = Vector2.zero;
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
            handled |= Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
            if (!handled) Out.WriteLine($"(nothing on {path} takes a drag)");
            Engine.Frame();
        }

        // As the event system does: the object itself or its nearest ancestor with an enabled handler
        // gets the event, on every such component it has.
        static bool Send<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<Component>()
                    .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h); }
                    catch (Exception ex) { Debug.LogError(ex.ToString()); }
                }
                return true;
            }
            return false;
        }

        static GameObject Target(string path)
        {
            path = path.Trim('"');
            var all = Walk().ToList();
            var matches = all.Where(p => p.path == path).Concat(all.Where(p => p.path.EndsWith("/" + path))).Select(p => p.go).ToList();
            GameObject go = matches.FirstOrDefault(m => m.activeInHierarchy);
            if (go != null) return go;
            Out.WriteLine(matches.Count > 0 ? $"error: {path} is not active" : $"error: no object {path}");
            return null;
        }

        // Every object under the active roots, inactive ones included, in hierarchy order.
        static IEnumerable<(string path, GameObject go)> Walk()
        {
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                foreach (var p in Walk(root, root.name))
                    yield return p;
        }

        static IEnumerable<(string path, GameObject go)> Walk(Transform t, string path)
        {
            yield return (path, t.gameObject);
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                foreach (var p in Walk(c, path + "/" + c.name))
                    yield return p;
            }
        }

        static void PrintScreen()
        {
            int lines = 0;
            foreach (var (path, go) in Walk())
            {
                if (!go.activeInHierarchy) continue;
                string shown = Describe(go);
                if (shown.Length == 0) continue;
                Out.WriteLine(path + ": " + shown);
                lines++;
            }
            if (lines == 0) Out.WriteLine("(no active UI)");
        }

        static string Describe(GameObject go)
        {
            var parts = new List<string>();
            T On<T>() where T : Behaviour
            {
                T c = go.GetComponent<T>();
                return c != null && c.isActiveAndEnabled ? c : null;
            }
            Text text = On<Text>();
            Button button = On<Button>();
            Slider slider = On<Slider>();
            Image image = On<Image>();
            if (text != null) parts.Add("Text \"" + text.text.Replace("\n", "\\n") + "\"");
            if (button != null) parts.Add(button.interactable ? "[Button]" : "[Button] (disabled)");
            if (slider != null)
                parts.Add("Slider " + F(slider.value) + (slider.minValue != 0f || slider.maxValue != 1f ? $" ({F(slider.minValue)}..{F(slider.maxValue)})" : "")
                    + (slider.interactable ? "" : " (disabled)"));
            if (image != null && (image.fillAmount < 1f || (button == null && slider == null)))
                parts.Add("Image" + (image.sprite != null ? " " + image.sprite.name : "") + (image.fillAmount < 1f ? " fill=" + F(image.fillAmount) : "")
                    + (go.transform is RectTransform r && r.anchoredPosition != Vector2.zero ? $" at ({F(r.anchoredPosition.x)}, {F(r.anchoredPosition.y)})" : ""));
            return string.Join(" ", parts);
        }

        static string F(float v) => v.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
