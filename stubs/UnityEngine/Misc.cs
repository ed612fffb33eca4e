// Stand-in for the Unity engine (UnityEngine): Debug, Application, Screen, Input, Camera, layers, attributes and the art/animation types (state only, no rendering)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Shows nothing in this stub, unlike Unity, which draws the named icon in the Scene view.
        /// </summary>
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        // The device the game believes it runs on: env GAME_PLATFORM (e.g. IPhonePlayer), else LinuxPlayer; tests may set it.
        public static RuntimePlatform platform { get; set; } = Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always false here, whereas Unity gives true when the game runs inside the Editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 here, while Unity reports the current screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Input
    {
        /// <summary>
        /// A settable value with a fixed default here, not read from any sensor; in Unity this
        /// property is read-only and reports the device accelerometer.
        /// </summary>
        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
    }

    public static class QualitySettings
    {
        static int aa, textureLimit;
        /// <summary>
        /// Each set also prints the new value through Debug.Log, which Unity does not do.
        /// </summary>
        public static int antiAliasing { get => aa; set { aa = value; Debug.Log($"[Quality] antiAliasing = {value}"); } }
        public static int masterTextureLimit { get => textureLimit; set { textureLimit = value; Debug.Log($"[Quality] masterTextureLimit = {value}"); } }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        // Project layers are not known here: a new name takes the next free user layer
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name not defined in the project, but this stub adds an
            // unknown name. The null gaps at 3, 6 and 7 are never filled, so the first new name
            // gets layer 8.
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            if (names.Count >= 32) return -1;
            names.Add(layerName);
            return names.Count - 1;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float[] layerCullDistances { get; set; } = new float[32];

        public static Camera main => Runtime.objects.Where(go => go && go.activeInHierarchy && go.tag == "MainCamera")
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = transform.InverseTransformPoint(position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z, w = h * Screen.width / Screen.height;
            return p.z == 0 ? new Vector3(0.5f, 0.5f, 0) : new Vector3(0.5f + 0.5f * p.x / w, 0.5f + 0.5f * p.y / h, p.z);
        }
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class Mesh : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Texture mainTexture { get; set; }
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetColor(string name, Color value) => values[name] = value;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : Color.clear;
        public void SetVector(string name, Vector4 value) => values[name] = value;
    }

    public class Renderer : Component
    {
        [NonSerialized] bool visible;
        public bool enabled { get; set; } = true;

        // OnBecameVisible/OnBecameInvisible when the renderer's position enters or leaves the main camera's view
        internal static void UpdateVisibility()
        {
            // Only the main camera and one point, the transform position, count here, while Unity
            // sends these messages when the renderer's bounds become visible to any camera,
            // including the Scene view.
            var cam = Camera.main;
            foreach (var go in Runtime.objects.ToArray())
                foreach (var r in go.GetComponents<Renderer>())
                {
                    bool v = false;
                    if (cam != null && r.enabled && go.activeInHierarchy)
                    {
                        var p = cam.WorldToViewportPoint(r.transform.position);
                        v = p.z > 0 && p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
                    }
                    if (v == r.visible) continue;
                    r.visible = v;
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour b && b && b.awoken) Runtime.Send(b, v ? "OnBecameVisible" : "OnBecameInvisible");
                }
        }
        public Material material { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1, 1, 0, 0);
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 externalAcceleration { get; set; }
        public Vector3 randomAcceleration { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool playing, paused;
        public bool isPlaying => playing && !paused;
        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => { p.playing = true; p.paused = false; });
        public void Pause(bool withChildren) => Each(withChildren, p => p.paused = true);
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Each(withChildren, p => { p.playing = false; p.paused = false; });
        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) act(p);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        internal string state;
        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// The layer and normalizedTime arguments are ignored here, whereas Unity starts the state
        /// on that layer at that normalized time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
        public void StopPlayback() => state = null;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        // Cubic Hermite between keys, clamped outside them
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time > b.time) continue;
                float d = b.time - a.time, t = d > 0 ? (time - a.time) / d : 1, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * d * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * d * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class PropertyAttribute : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These property attributes drop their constructor arguments, unlike Unity, which keeps them
    /// in public fields such as header, tooltip, min and max.
    /// </summary>
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class DisallowMultipleComponent : Attribute { }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type requiredComponent) => types = new[] { requiredComponent };
        public RequireComponent(Type requiredComponent, Type requiredComponent2) => types = new[] { requiredComponent, requiredComponent2 };
    }
}
