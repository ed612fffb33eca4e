// Stand-in for the Unity engine (UnityEngine): the player loop (messages, lifecycle, coroutines, Invoke, destruction) and Time
using System;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// realtime advances only by the frame time passed to Frame, never by the wall clock, so
        /// WaitForSecondsRealtime here waits on simulated time, unlike Unity's
        /// Time.realtimeSinceStartup.
        /// </summary>
        internal static float realtime, fixedTime;
        internal static int frameCount;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float resumeAt;
        int waitFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            switch (wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.realtime >= resumeAt;
                case Coroutine c: return !endOfFrame && c.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount > waitFrame;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                wait = top.Current;
                waitFrame = Time.frameCount;
                switch (wait)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case Coroutine c when c.done: continue;
                    case WaitForSeconds w: resumeAt = Time.time + w.seconds; break;
                    case WaitForSecondsRealtime w: resumeAt = Time.realtime + w.seconds; break;
                }
                return;
            }
        }
    }

    internal static class Runtime
    {
        internal class Invocation { internal MonoBehaviour target; internal string method; internal float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static int defer, template;
        internal static SceneData buildingScene;

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argc);
            return methods[(type, name, argc)] = m;
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name, 0) != null;

        internal static object Send(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length) ?? (args.Length > 0 ? Find(target.GetType(), name, 0) : null);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Added(MonoBehaviour b)
        {
            if (b.gameObject.template) return;
            behaviours.Add(b);
            if (defer > 0) { b.pending = true; pending.Add(b); }
            else Refresh(b);
        }

        internal static void Flush()
        {
            if (defer > 0) return;
            var list = pending;
            pending = new List<MonoBehaviour>();
            foreach (var b in list) b.pending = false;
            foreach (var b in list) Refresh(b);
        }

        internal static void Refresh(MonoBehaviour b)
        {
            if (b.pending || b.destroyed || b.gameObject.template) return;
            if (b.gameObject.activeInHierarchy)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                    if (b.destroyed || !b.gameObject.activeInHierarchy) return;
                }
                if (b.enabled && !b.live) { b.live = true; Send(b, "OnEnable"); }
                else if (!b.enabled && b.live) { b.live = false; Send(b, "OnDisable"); }
            }
            else
            {
                StopCoroutines(c => c.owner == b);
                if (b.live) { b.live = false; Send(b, "OnDisable"); }
            }
        }

        internal static void RefreshTree(Transform t)
        {
            foreach (var c in t.gameObject.components.ToArray())
                if (c is MonoBehaviour b) Refresh(b);
            foreach (var child in t.children.ToArray()) RefreshTree(child);
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var c in coroutines) if (match(c)) c.done = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    go.transform.parent?.children.Remove(go.transform);
                    var all = go.GetComponentsInChildren<Component>(true);
                    foreach (var c in all) if (c is MonoBehaviour b) Disable(b);
                    foreach (var c in all) if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                    foreach (var c in all) Remove(c);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                case Component c:
                    if (c is MonoBehaviour mb) { Disable(mb); if (mb.awoken) Send(mb, "OnDestroy"); }
                    c.gameObject.components.Remove(c);
                    Remove(c);
                    break;
                case ScriptableObject so:
                    Send(so, "OnDisable");
                    Send(so, "OnDestroy");
                    break;
            }
            obj.destroyed = true;
        }

        static void Disable(MonoBehaviour b)
        {
            StopCoroutines(c => c.owner == b);
            invokes.RemoveAll(i => i.target == b);
            if (b.live) { b.live = false; Send(b, "OnDisable"); }
        }

        static void Remove(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b) behaviours.Remove(b);
            if (c is Transform t) { t.gameObject.destroyed = true; objects.Remove(t.gameObject); }
        }

        static IEnumerable<MonoBehaviour> Running() =>
            behaviours.ToArray().Where(b => b.live && !b.destroyed && b.gameObject.activeInHierarchy);

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Send(b, message, args);
        }

        static void Call(string message)
        {
            foreach (var b in Running())
                if (b.started && b.live && Has(b, message)) Send(b, message);
        }

        static void StartPending()
        {
            foreach (var b in Running())
                if (!b.started)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray()) if (c.Ready(endOfFrame)) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Frame(float frameTime)
        {
            Settle();
            Time.frameCount++;
            // deltaTime is frameTime times timeScale with no upper limit, whereas Unity clamps it
            // to Time.maximumDeltaTime; so after a long frame the fixed-step loop below runs more
            // FixedUpdate calls than Unity would.
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtime += frameTime;
            Time.unscaledDeltaTime = frameTime;
            StartPending();
            if (Time.frameCount == 1)
                foreach (var b in Running()) Send(b, "OnApplicationFocus", true);
            float dt = Time.deltaTime;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            StartPending();
            Call("Update");
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.target) Send(i.target, i.method);
            }
            ResumeCoroutines(false);
            Call("LateUpdate");
            Renderer.UpdateVisibility();
            StandIn.Engine.RaiseFrame(Time.deltaTime, frameTime);
            ResumeCoroutines(true);
            Settle();
        }

        // deferred destroys and scene loads/unloads, until none is left
        static void Settle()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
                if (due.Count == 0 && !SceneManager.ProcessPending()) return;
                foreach (var d in due)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
            }
        }

        // Every object, as the player's quit does: first all are disabled, then destroyed; the scenes' objects before those kept across scenes
        internal static void DestroyAll()
        {
            var roots = objects.Where(go => go && go.transform.parent == null).OrderBy(go => go.sceneData == SceneManager.dontDestroyScene).ToArray();
            foreach (var go in roots)
                foreach (var c in go.GetComponentsInChildren<Component>(true)) if (c is MonoBehaviour b) Disable(b);
            foreach (var go in roots) DestroyNow(go);
        }

        internal static void Reset()
        {
            DestroyAll();
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pending.Clear();
            defer = template = 0;
            buildingScene = null;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtime = Time.fixedTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Input.acceleration = new Vector3(0, 0, -1);
        }
    }
}
