// Stand-in for the Unity engine (UnityEngine): Resources (registered prefabs and JSON assets) and PlayerPrefs in a file
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly Type[] art = { typeof(Sprite), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Mesh) };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (!loaded.TryGetValue(path, out var obj) || !obj) obj = Find(path, type);
            if (obj is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(obj) ? obj : null;
        }

        static Object Find(string path, Type type)
        {
            Object obj = null;
            var file = Path.Combine(StandIn.Engine.ResourcesPath, path + ".json");
            if (prefabs.TryGetValue(path, out var build))
            {
                Runtime.template++;
                try { obj = build(); }
                finally { Runtime.template--; }
            }
            else if (File.Exists(file))
            {
                var json = JObject.Parse(File.ReadAllText(file));
                var typeName = (string)json["$type"];
                var t = typeName == null ? type : AssetType(typeName);
                if (t == null || t.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(t))
                {
                    Debug.LogError($"Resources.Load: '{path}' has no ScriptableObject type ({typeName ?? type.Name})");
                    return null;
                }
                var so = (ScriptableObject)Serialized.New(t);
                Register(so, path);
                JsonUtility.FromJsonOverwrite(json.ToString(Formatting.None), so);
                so.Enable();
                return so;
            }
            else
            {
                // A path with no registered prefab and no JSON file still gives a new blank object
                // when it is asked for as a sprite, texture, audio clip, material or mesh. Unity
                // returns null for a path with no asset.
                if (!type.IsAbstract && art.Any(a => a.IsAssignableFrom(type))) obj = (Object)Activator.CreateInstance(type, true);
            }
            if (obj != null) Register(obj, path);
            return obj;
        }

        static Type AssetType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = t ?? all.FirstOrDefault(x => (x.FullName == name || x.Name == name) && typeof(ScriptableObject).IsAssignableFrom(x));
            }
            return types[name] = t;
        }

        static void Register(Object obj, string path)
        {
            if (!(obj is GameObject) || obj.name == "") obj.name = Path.GetFileName(path);
            obj.resourcePath = path;
            loaded[path] = obj;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                var path = StandIn.Engine.PrefsPath;
                if (File.Exists(path))
                    foreach (var e in JsonConvert.DeserializeObject<Dictionary<string, string[]>>(File.ReadAllText(path)))
                        prefs[e.Key] = e.Value[0] == "int" ? int.Parse(e.Value[1], CultureInfo.InvariantCulture)
                            : e.Value[0] == "float" ? float.Parse(e.Value[1], CultureInfo.InvariantCulture) : (object)e.Value[1];
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value ?? "";
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void DeleteAll() => Prefs.Clear();

        public static void Save()
        {
            var data = Prefs.ToDictionary(e => e.Key, e => e.Value is int i ? new[] { "int", i.ToString(CultureInfo.InvariantCulture) }
                : e.Value is float f ? new[] { "float", f.ToString("R", CultureInfo.InvariantCulture) } : new[] { "string", (string)e.Value });
            var path = StandIn.Engine.PrefsPath;
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, "{\n" + string.Join(",\n", data.Select(e => "  " + JsonConvert.SerializeObject(e.Key) + ": " + JsonConvert.SerializeObject(e.Value))) + "\n}\n");
        }

        internal static void Unload() => prefs = null;
    }
}
