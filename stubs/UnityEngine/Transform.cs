// Part of the plain stand-in for Unity (not Unity's code): Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this stub enumerates a copy of the child list taken when enumeration starts,
    /// so children added or removed during a foreach are not seen by that loop.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

        public Vector3 position
        {
            get => m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// Unlike Unity, whose public lossyScale also takes parent rotations into account, this
        /// stub keeps lossyScale internal and multiplies local scales up the parent chain component
        /// by component, so the results differ under rotated parents with non-uniform scale.
        /// </summary>
        internal Vector3 lossyScale => m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        /// <summary>
        /// Unity exposes TransformPoint and InverseTransformPoint publicly, but this stub makes
        /// them internal. Here they apply local scale, then rotation, then position, and recurse up
        /// through the parents.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent is null ? inParent : m_parent.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_parent is null ? p : m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform parent { get => m_parent; set => SetParent(value); }

        // Keeps the world position, rotation and (as near as it can) scale.
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, m_parent)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_parent?.children.Remove(this);
            m_parent = parent;
            parent?.children.Add(this);
            position = pos;
            rotation = rot;
            Vector3 ps = parent is null ? Vector3.one : parent.lossyScale;
            m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            if (parent is not null && gameObject.asset != parent.gameObject.asset) Runtime.SetAsset(gameObject, parent.gameObject.asset);
            if (parent is null && !gameObject.asset && !gameObject.destroyed) Runtime.AddToScene(gameObject);
            Runtime.Wake(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // A direct child's name or a path "a/b"; inactive children are found too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.Child(part);
                if (t is null) return null;
            }
            return t;
        }

        internal Transform Child(string n)
        {
            foreach (Transform c in children)
                if (c.gameObject.m_name == n && !c.destroyed) return c;
            return null;
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z, Space.Self);

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude < 1e-12f) return;
            rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        // Replaces this transform by a RectTransform with the same pose, parent and children.
        internal void UpgradeToRect()
        {
            var rt = new RectTransform { m_localPosition = m_localPosition, m_localRotation = m_localRotation, m_localScale = m_localScale };
            rt.m_parent = m_parent;
            if (m_parent is not null) m_parent.children[m_parent.children.IndexOf(this)] = rt;
            rt.children = children;
            foreach (Transform c in children) c.m_parent = rt;
            children = new List<Transform>();
            m_parent = null;
            gameObject.SetTransform(rt);
            destroyed = true;
        }
    }

    // Layout as Unity keeps it: anchors, pivot, anchoredPosition and sizeDelta; offsets derived.
    public class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f);
        Vector2 m_anchoredPosition = Vector2.zero;

        public Vector2 anchorMin { get => m_anchorMin; set => m_anchorMin = value; }
        public Vector2 anchorMax { get => m_anchorMax; set => m_anchorMax = value; }
        public Vector2 pivot { get => m_pivot; set => m_pivot = value; }
        public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }

        public Vector2 offsetMin
        {
            get => m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot);
            set
            {
                Vector2 d = value - offsetMin;
                m_sizeDelta = m_sizeDelta - d;
                m_anchoredPosition = m_anchoredPosition + Vector2.Scale(d, Vector2.one - m_pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => m_anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot);
            set
            {
                Vector2 d = value - offsetMax;
                m_sizeDelta = m_sizeDelta + d;
                m_anchoredPosition = m_anchoredPosition + Vector2.Scale(d, m_pivot);
            }
        }

        // The rectangle on the 1080 x 1920 screen (x0, y0, x1, y1), origin bottom-left: a root with
        // a Canvas fills the screen; a child is its parent's anchor box plus its offsets. False when
        // the chain does not reach a canvas.
        internal bool ScreenRect(out Vector2 min, out Vector2 max)
        {
            min = max = Vector2.zero;
            if (m_parent is not RectTransform p)
            {
                if (gameObject.GetComponent<Canvas>() is null) return false;
                max = new Vector2(Screen.Width, Screen.Height);
                return true;
            }
            if (!p.ScreenRect(out Vector2 pmin, out Vector2 pmax)) return false;
            Vector2 size = pmax - pmin;
            min = pmin + Vector2.Scale(size, m_anchorMin) + offsetMin;
            max = pmin + Vector2.Scale(size, m_anchorMax) + offsetMax;
            return true;
        }
    }

    // The fixed screen of the stand-in.
    internal static class Screen
    {
        /// <summary>
        /// Unlike Unity, where Screen.width and Screen.height report the real display size, this
        /// stub's screen is fixed at 1080 x 1920.
        /// </summary>
        internal const float Width = 1080f;
        internal const float Height = 1920f;
    }
}
