// Part of the plain stand-in for Unity (not Unity's code): Object, Component, Behaviour,
// MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId = 1;
        [NonSerialized] internal int id = NextId();
        [NonSerialized] internal bool destroyed;
        internal string m_name = "";

        // A component shares the name of its GameObject, as in Unity.
        public string name
        {
            get => this is Component c && c.m_gameObject is not null ? c.m_gameObject.m_name : m_name;
            set
            {
                if (this is Component c && c.m_gameObject is not null) c.m_gameObject.m_name = value;
                else m_name = value;
            }
        }

        // A destroyed object (or a missing one) counts as null and false.
        public static implicit operator bool(Object exists) => exists is not null && !exists.destroyed;

        // Null equals a destroyed object; two objects are equal only when they are the same one.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is null ? destroyed : ReferenceEquals(this, other);
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        internal static int NextId() => s_nextId++;

        // Clones a GameObject, or the GameObject of a component (answering the clone's component),
        // into the scene; see Runtime.Clone.
        public static Object Instantiate(Object original) => Runtime.Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Runtime.Clone(original);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Runtime.QueueDestroy(obj);
        public static void DestroyImmediate(Object obj) => Runtime.DestroyNow(obj);

        // Keeps the root of the object's tree through scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            Transform t = go.transform;
            while (t.parent) t = t.parent;
            t.gameObject.keep = true;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);

        // Called on a clone made by Instantiate after its fields were copied.
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public bool enabled { get => m_enabled; set => m_enabled = value; }

        internal bool isActiveAndEnabled => m_enabled && !destroyed && m_gameObject is not null && m_gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield; the runtime resumes it afterwards.
        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine, null);

        // Starts the method of that name (private too) that takes no argument.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Runtime.FindMethod(GetType(), methodName, 0);
            if (m == null) throw new ArgumentException($"Coroutine '{methodName}' couldn't be started: no such method on {GetType().Name}");
            return Runtime.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        // Stops every coroutine of this behaviour that was started by that method name.
        public void StopCoroutine(string methodName) => Runtime.StopCoroutines(this, methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
