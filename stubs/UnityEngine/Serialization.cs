// Stand-in for the Unity engine (UnityEngine): serialised fields, Instantiate's deep copy and JsonUtility
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Serialized
    {
        static readonly Dictionary<(Type, bool), FieldInfo[]> cache = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(object), typeof(ValueType) };

        // Unity's rule; stand-in types (engine == true) keep all their state but [NonSerialized]
        internal static FieldInfo[] Fields(Type type, bool engine)
        {
            if (cache.TryGetValue((type, engine), out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (engine && t.Assembly == typeof(Object).Assembly) list.Add(fi);
                    else if ((fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) && !fi.IsInitOnly && IsSerializable(fi.FieldType)) list.Add(fi);
                }
            return cache[(type, engine)] = list.ToArray();
        }

        internal static bool IsSerializable(Type t, bool element = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (!element && t.IsArray && t.GetArrayRank() == 1) return IsSerializable(t.GetElementType(), true);
            if (!element && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], true);
            return !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // Unity never leaves serialised strings, lists, arrays or nested classes null after loading
        internal static void FillNulls(object obj, int depth = 0)
        {
            if (obj == null || depth > 7) return;
            foreach (var f in Fields(obj.GetType(), false))
            {
                var t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum) continue;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                    f.SetValue(obj, v);
                }
                if (v is IList list) { foreach (var e in list) if (e != null && !(e is Object) && !(e is string)) FillNulls(e, depth + 1); }
                else if (t != typeof(string) && !t.IsValueType) FillNulls(v, depth + 1);
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Serialized.New(original.GetType());
                Copy(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.Enable();
                return copy;
            }
            var root = original as GameObject ?? ((Component)original).gameObject;
            Runtime.defer++;
            GameObject clone;
            try
            {
                var pairs = new List<(GameObject from, GameObject to)>();
                clone = CopyTree(root.transform, pairs, map);
                foreach (var (from, to) in pairs)
                    foreach (var c in from.components.Skip(1))
                    {
                        var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                        to.AttachComponent(nc);
                        map[c] = nc;
                    }
                foreach (var (from, _) in pairs)
                    foreach (var c in from.components)
                    {
                        var nc = (Component)map[c];
                        if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                        Copy(c, nc, map, 0);
                    }
                foreach (var (_, to) in pairs)
                    foreach (var c in to.components)
                        if (c is MonoBehaviour mb) Runtime.Added(mb);
                clone.name = root.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
                if (place) { clone.transform.position = position; clone.transform.rotation = rotation; }
            }
            finally { Runtime.defer--; }
            Runtime.Flush();
            return (Object)map[original];
        }

        static GameObject CopyTree(Transform t, List<(GameObject, GameObject)> pairs, Dictionary<object, object> map)
        {
            var go = new GameObject(t.gameObject.name) { tag = t.gameObject.tag, layer = t.gameObject.layer };
            if (t is RectTransform) go.AddComponent<RectTransform>();
            var nt = go.transform;
            nt.localPosition = t.localPosition; nt.localRotation = t.localRotation; nt.localScale = t.localScale;
            map[t.gameObject] = go; map[t] = nt;
            pairs.Add((t.gameObject, go));
            foreach (var child in t.children.ToArray()) CopyTree(child, pairs, map).transform.SetParent(nt, false);
            go.SetActive(t.gameObject.activeSelf);
            return go;
        }

        static void Copy(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Serialized.Fields(from.GetType(), true))
            {
                var v = Value(f.GetValue(from), map, depth, out bool keep);
                if (!keep) f.SetValue(to, v);
            }
        }

        static object Value(object v, Dictionary<object, object> map, int depth, out bool keep)
        {
            keep = false;
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Delegate _: keep = true; return null;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (depth > 10) { keep = true; return null; }
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Value(a.GetValue(i), map, depth + 1, out _), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(Value(e, map, depth + 1, out _));
                return nl;
            }
            if (typeof(IEnumerable).IsAssignableFrom(t) || !(t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly)) { keep = true; return v; }
            var copy = Serialized.New(t);
            Copy(v, copy, map, depth + 1);
            return copy;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Object references are written as the object's resourcePath string and read back through
        /// Resources.Load, whereas Unity's JsonUtility writes such a reference as an instanceID.
        /// </summary>
        sealed class ObjectRef : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) =>
                r.TokenType == JsonToken.String && (string)r.Value != "" ? Resources.Load((string)r.Value, t) : null;
            public override void WriteJson(JsonWriter w, object value, JsonSerializer s) => w.WriteValue(((Object)value)?.resourcePath);
        }

        sealed class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Serialized.Fields(t, false).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                var t = p.PropertyType;
                if (typeof(Object).IsAssignableFrom(t)) p.Converter = new ObjectRef();
                else if ((t.IsArray || t.IsGenericType) && typeof(Object).IsAssignableFrom(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]))
                    p.ItemConverter = new ObjectRef();
                return p;
            }
            /// <summary>
            /// Arrays and List&lt;&gt; types keep Json.NET's own contracts, so ToJson on a
            /// top-level array or list writes a JSON array here, while Unity's JsonUtility handles
            /// only objects at the top level and gives "{}" for them.
            /// </summary>
            protected override JsonContract CreateContract(Type t) =>
                t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    ? base.CreateContract(t) : CreateObjectContract(t);
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Culture = System.Globalization.CultureInfo.InvariantCulture,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            var obj = Serialized.New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            Serialized.FillNulls(objectToOverwrite);
        }
    }
}
