// Part of the plain stand-in for Unity (not Unity's code): the runtime loop that the host drives
// (Runtime, not Unity API), plus Time, Input, Touch and the coroutine and attribute types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Host-facing: scenes, prefabs, boot and one frame at a time.
    public static class Runtime
    {
        const float FrameTime = 1f / 60f;
        const float FixedStep = Physics.FixedStep;

        static readonly List<GameObject> s_scene = new List<GameObject>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Queue<Touch[]> s_touchFrames = new Queue<Touch[]>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool s_deferAwake = true;   // before Boot and while a scene builder runs
        static string s_pendingScene;
        static double s_fixedTime;

        internal static Touch[] CurrentTouches = new Touch[0];

        public static event Action<string> SceneLoaded;
        public static int FrameCount { get; private set; }

        // True while a coroutine waits on an AsyncOperation that is not done yet.
        public static bool Waiting => s_coroutines.Any(c => !c.done && c.wait is AsyncOperation op && !op.isDone);

        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        // Takes the tree out of the scene: an asset that Resources.Load returns and Instantiate clones.
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.transform.SetParent(null);
            SetAsset(prefab, true);
            Prefabs[path] = prefab;
        }

        // Runs the [RuntimeInitializeOnLoadMethod] statics: BeforeSceneLoad, then loads the first
        // scene, then the others.
        public static void Boot(Assembly game, string firstScene)
        {
            var methods = game.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(p => p.a != null).ToList();
            foreach (var p in methods.Where(p => p.a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad)) Invoke(null, p.m, null);
            LoadSceneNow(firstScene, false);   // what BeforeSceneLoad made belongs to the first scene
            foreach (var p in methods.Where(p => p.a.loadType != RuntimeInitializeLoadType.BeforeSceneLoad)) Invoke(null, p.m, null);
        }

        // Placeholder art: a blank sprite with that name (Unity makes sprites only from textures).
        public static Sprite CreateSprite(string name) => new Sprite { name = name };

        // Each coming frame takes the next entry as its touches; then there are none.
        public static void QueueTouches(params Touch[][] frames)
        {
            foreach (Touch[] f in frames) s_touchFrames.Enqueue(f ?? new Touch[0]);
        }

        // One frame of 1/60 s.
        public static void Frame()
        {
            FrameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            CurrentTouches = s_touchFrames.Count > 0 ? s_touchFrames.Dequeue() : new Touch[0];

            foreach (GameObject root in Roots().ToList()) Wake(root);
            foreach (MonoBehaviour b in Behaviours().ToList())
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                Send(b, "Start");
            }

            s_fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (s_fixedTime >= FixedStep - 1e-6)
            {
                s_fixedTime -= FixedStep;
                Time.deltaTime = FixedStep;
                foreach (MonoBehaviour b in Behaviours().ToList())
                    if (b.started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
                Physics.Step(FixedStep);
                Time.deltaTime = frameDelta;
            }

            // No LateUpdate pass follows Update here, unlike Unity.
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");

            foreach (Coroutine c in s_coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                bool ready = c.wait switch
                {
                    WaitForEndOfFrame => false,
                    Coroutine child => child.done,
                    AsyncOperation op => op.isDone,
                    _ => c.frame < FrameCount,
                };
                if (ready) Step(c);
            }

            foreach (GameObject go in s_scene.ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component comp in go.components.ToArray())
                {
                    if (comp is Animator a && a.isActiveAndEnabled) a.Advance(Time.deltaTime);
                    if (comp is AudioSource s) s.Advance(FrameTime);
                }
            }

            foreach (Coroutine c in s_coroutines.ToList())
                if (!c.done && c.wait is WaitForEndOfFrame) Step(c);

            while (s_destroyQueue.Count > 0)
            {
                List<Object> batch = s_destroyQueue.ToList();
                s_destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            s_coroutines.RemoveAll(c => c.done);

            if (s_pendingScene != null)
            {
                string name = s_pendingScene;
                s_pendingScene = null;
                LoadSceneNow(name, true);
            }
        }

        internal static void RequestScene(string name)
        {
            if (!s_scenes.ContainsKey(name)) Console.Error.WriteLine($"Scene '{name}' couldn't be loaded: it is not registered");
            else s_pendingScene = name;
        }

        static void LoadSceneNow(string name, bool unloadOld)
        {
            if (!s_scenes.TryGetValue(name, out Action build))
                throw new InvalidOperationException($"Scene '{name}' is not registered");
            if (unloadOld)
                foreach (GameObject root in Roots().Where(r => !r.keep).ToList()) DestroyNow(root);
            s_deferAwake = true;
            try { build(); }
            finally { s_deferAwake = false; }
            foreach (GameObject root in Roots().ToList()) Wake(root);
            SceneLoaded?.Invoke(name);
        }

        // ---- the scene's objects ----

        internal static void AddToScene(GameObject go)
        {
            if (!s_scene.Contains(go)) s_scene.Add(go);
        }

        internal static IEnumerable<GameObject> Roots() => s_scene.Where(g => g.transform.parent is null && !g.destroyed);

        internal static IEnumerable<GameObject> SceneObjects() => s_scene.Where(g => !g.destroyed);

        static IEnumerable<MonoBehaviour> Behaviours() =>
            s_scene.SelectMany(g => g.components).OfType<MonoBehaviour>();

        internal static void SetAsset(GameObject go, bool asset)
        {
            go.asset = asset;
            if (asset) s_scene.Remove(go);
            else AddToScene(go);
            foreach (Transform c in go.transform.children) SetAsset(c.gameObject, asset);
        }

        // Awake for every behaviour of the tree that is active in the hierarchy and not yet awake
        // (an AudioSource with playOnAwake starts playing); deferred before Boot and during a builder.
        internal static void Wake(GameObject go)
        {
            if (s_deferAwake || go.asset || go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is not Behaviour b || b.awoken || b.destroyed) continue;
                b.awoken = true;
                // Only Awake is sent. OnEnable and OnDisable are never sent here, unlike Unity,
                // which calls OnEnable right after Awake and OnDisable before OnDestroy.
                if (b is MonoBehaviour) Send(b, "Awake");
                else if (b is AudioSource s && s.playOnAwake && s.enabled) s.Play();
            }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj is not null && !s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                s_scene.Remove(go);
            }
            else if (obj is Component c && obj is not Transform)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (obj is not Transform)
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            c.destroyed = true;
        }

        // ---- Instantiate ----

        // Clones the whole tree of a GameObject (or of a component's GameObject) with its components:
        // every instance field copied shallowly, references into the tree re-pointed to the clones.
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // A ScriptableObject, Material or other Object that is neither a GameObject nor a
            // Component also throws here, though Unity clones those.
            if (!source) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.m_name = source.m_name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component from && pair.Value is Component to)
                {
                    CopyFields(from, to, map);
                    to.Cloned();
                }
            }
            SetAsset(copy, false);
            Wake(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var t = (Transform)RuntimeHelpers.GetUninitializedObject(source.transform.GetType());
            t.id = Object.NextId();
            var go = new GameObject(source.m_name, t) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) go.SetActive(false);
            t.children = new List<Transform>();
            t.m_parent = parent;
            parent?.children.Add(t);
            map[source] = go;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                cc.id = Object.NextId();
                cc.m_gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
#pragma warning disable SYSLIB0050   // [NonSerialized] marks the stand-in's own per-object state
                    // Private fields without [SerializeField], and fields of types Unity doesn't
                    // serialize, such as dictionaries, are copied too. Unity copies only
                    // serialized fields.
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
#pragma warning restore SYSLIB0050
                    f.SetValue(to, Repoint(f.GetValue(from), map));
                }
            }
        }

        static object Repoint(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object c) ? c : value;
            if (value is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Repoint(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType &&
                typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Repoint(item, map));
                return copy;
            }
            // A list or array of plain values, such as a List<int>, is not copied, so the clone
            // shares it with the original, where Unity gives the clone its own copy.
            return value;
        }

        // ---- messages ----

        // The method of that name and parameter count, private or public, from the most derived type up.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (s_methods.TryGetValue((type, name, parameters), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
            return s_methods[(type, name, parameters)] = m;
        }

        internal static void Send(Behaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m != null) Invoke(b, m, args.Length == 0 ? null : args);
        }

        // A script's exception is reported on standard error and the game goes on, as in Unity.
        internal static void Invoke(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { ReportException(e.InnerException); }
        }

        static void ReportException(Exception e) => Console.Error.WriteLine($"Exception: {e}");

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in s_coroutines.ToList())
                if (c.owner == owner && c.method == method) Finish(c);
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); return; }
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { ReportException(e); more = false; }
                if (!more) { Finish(c); return; }
                c.wait = c.routine.Current;
                c.frame = FrameCount;
                if (c.wait is Coroutine child && child.done) continue;
                return;
            }
        }

        // Ends the coroutine and resumes at once those that wait on it.
        static void Finish(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            foreach (Coroutine w in s_coroutines.ToList())
                if (!w.done && w.wait == c) Step(w);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal int frame;
        internal bool done;

        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; }
    }

    public static class Time
    {
        // Inside FixedUpdate this is the fixed step, 0.02 s, as in Unity.
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        // Scaled seconds since boot.
        public static float time { get; internal set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount => Runtime.CurrentTouches.Length;

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= Runtime.CurrentTouches.Length) throw new ArgumentException("Index out of bounds.");
            return Runtime.CurrentTouches[index];
        }
    }

    /// <summary>
    /// Only these two exist here. Unity also has AfterAssembliesLoaded, BeforeSplashScreen and
    /// SubsystemRegistration, and Boot runs any value other than BeforeSceneLoad after the first
    /// scene.
    /// </summary>
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }

    /// <summary>
    /// It has no effect here: Instantiate copies fields whether or not they carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame (see Runtime).
        public static void LoadScene(string sceneName) => Runtime.RequestScene(sceneName);
    }
}

namespace UnityEngine.Events
{
    // The namespace exists for `using UnityEngine.Events;`; no member of it is used.
    internal static class EventsNamespace
    {
    }
}
