// Part of the plain stand-in for Unity (not Unity's code): GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool keep;      // DontDestroyOnLoad (on a root)
        [NonSerialized] internal bool asset;     // part of a registered prefab
        bool m_active = true;

        public GameObject(string name)
        {
            m_name = name;
            SetTransform(new Transform());
            Runtime.AddToScene(this);
        }

        // A bare object for Instantiate, which fills it in.
        internal GameObject(string name, Transform transform)
        {
            m_name = name;
            SetTransform(transform);
        }

        internal void SetTransform(Transform t)
        {
            t.m_gameObject = this;
            if (m_transform is null) components.Insert(0, t);
            else components[components.IndexOf(m_transform)] = t;
            m_transform = t;
        }

        public Transform transform => m_transform;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer in this stub, unlike Unity, which logs an error for a layer
        /// outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && !destroyed && (m_transform.parent is null || m_transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            if (value) Runtime.Wake(this);
        }

        // Name, or a path "a/b/c" whose first object may be anywhere ("/a/b/c": a root), as in
        // Unity; active objects only.
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in name.StartsWith('/') ? Runtime.Roots() : Runtime.SceneObjects())
                {
                    if (root.m_name != parts[0] || !root.activeInHierarchy) continue;
                    Transform t = root.m_transform;
                    for (int i = 1; i < parts.Length && t is not null; i++)
                    {
                        t = t.Child(parts[i]);
                        if (t is not null && !t.gameObject.activeInHierarchy) t = null;
                    }
                    if (t is not null) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject root in Runtime.Roots())
            {
                GameObject found = FindIn(root, name);
                if (found) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.m_name == name) return go;
            foreach (Transform child in go.m_transform.children)
            {
                GameObject found = FindIn(child.gameObject, name);
                if (found) return found;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        // Self, then descendants depth first; only objects active in the hierarchy.
        public T GetComponentInChildren<T>()
        {
            if (activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null) return own;
            }
            foreach (Transform child in m_transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (NeedsRectTransform(componentType) && m_transform is not RectTransform) m_transform.UpgradeToRect();
            if (componentType == typeof(Transform) || typeof(RectTransform) == componentType) return m_transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            components.Add(c);
            Runtime.Wake(this);
            return c;
        }

        static bool NeedsRectTransform(Type t) =>
            t == typeof(RectTransform) || typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t) ||
            typeof(Canvas).IsAssignableFrom(t) || typeof(CanvasGroup).IsAssignableFrom(t) ||
            typeof(CanvasScaler).IsAssignableFrom(t) || typeof(GraphicRaycaster).IsAssignableFrom(t);

        // Calls the method of that name (private too) on every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is not MonoBehaviour || c.destroyed) continue;
                MethodInfo m = Runtime.FindMethod(c.GetType(), methodName, 1) ?? Runtime.FindMethod(c.GetType(), methodName, 0);
                if (m == null) continue;
                received = true;
                Runtime.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received) Console.Error.WriteLine($"SendMessage {methodName} has no receiver!");
        }
    }
}
