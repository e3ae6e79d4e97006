// Part of the plain stand-in for Unity (not Unity's code): renderers, materials, particles, the
// camera and the animator. Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        bool m_enabled = true;
        [NonSerialized] Material m_material;

        public bool enabled { get => m_enabled; set => m_enabled = value; }

        // This renderer's own material, made on first use.
        public Material material
        {
            get => m_material ? m_material : (m_material = new Material());
            set => m_material = value;
        }

        public Material[] materials => new[] { material };

        // A unit cube (the size of Unity's built-in meshes) through the transform, as a world box.
        public Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 w = transform.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return Bounds.FromMinMax(min, max);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class SpriteMask : Renderer
    {
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPaused { get; private set; }

        public void Pause() => isPaused = true;
    }

    // The main camera looks through a 1080 x 1920 screen with a vertical field of view of 60 degrees.
    public sealed class Camera : Behaviour
    {
        const float FieldOfView = 60f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Runtime.SceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c && c.enabled) return c;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = Screen.Width / Screen.Height;
            float x = (pos.x / Screen.Width * 2f - 1f) * tan * aspect;
            float y = (pos.y / Screen.Height * 2f - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }

    // The placeholder for an animator controller, which the host builds (not Unity API beyond the
    // name): states with a length in seconds and what follows them, and the parameters that enter them.
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            internal string name;
            internal float length;
            internal string next;
        }

        internal readonly List<State> states = new List<State>();
        internal readonly Dictionary<string, string> triggers = new Dictionary<string, string>();
        internal readonly Dictionary<(string, bool), string> bools = new Dictionary<(string, bool), string>();

        // next: null = the state loops; "" = it stays, its normalizedTime growing past 1; a state's
        // name = it moves there once its normalizedTime has reached 1. The first state added is the
        // start state.
        public void AddState(string name, float lengthSeconds, string next) =>
            states.Add(new State { name = name, length = lengthSeconds, next = next });

        // SetTrigger(trigger) enters the state (from its start, even when already in it).
        public void AddTrigger(string trigger, string state) => triggers[trigger] = state;

        // SetBool(parameter, value) enters the state when it changes the parameter to that value.
        public void AddBool(string parameter, bool value, string state) => bools[(parameter, value)] = state;

        internal State Find(string name) => states.Find(s => s.name == name);
    }

    public struct AnimatorStateInfo
    {
        readonly string m_name;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            m_name = name;
            this.normalizedTime = normalizedTime;
        }

        public bool IsName(string name) => name == m_name;
        public float normalizedTime { get; }
    }

    public class Animator : Behaviour
    {
        static readonly RuntimeAnimatorController.State s_empty = new RuntimeAnimatorController.State { name = "", length = 1f, next = null };

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Its own state; a clone starts afresh with the shared controller.
        [NonSerialized] RuntimeAnimatorController.State m_state;
        [NonSerialized] float m_time;
        [NonSerialized] Dictionary<string, bool> m_bools;

        RuntimeAnimatorController.State State
        {
            get
            {
                if (m_state == null || (runtimeAnimatorController != null && !runtimeAnimatorController.states.Contains(m_state)))
                {
                    m_state = runtimeAnimatorController != null && runtimeAnimatorController.states.Count > 0
                        ? runtimeAnimatorController.states[0] : s_empty;
                    m_time = 0f;
                }
                return m_state;
            }
        }

        public void SetBool(string name, bool value)
        {
            m_bools ??= new Dictionary<string, bool>();
            bool old = m_bools.TryGetValue(name, out bool v) && v;
            m_bools[name] = value;
            if (old != value && runtimeAnimatorController != null && runtimeAnimatorController.bools.TryGetValue((name, value), out string state))
                Enter(state);
        }

        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.triggers.TryGetValue(name, out string state))
                Enter(state);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            RuntimeAnimatorController.State s = State;
            return new AnimatorStateInfo(s.name, s.length > 0f ? m_time / s.length : 1f);
        }

        void Enter(string name)
        {
            RuntimeAnimatorController.State s = runtimeAnimatorController.Find(name);
            if (s == null) return;
            m_state = s;
            m_time = 0f;
        }

        // After Update each frame: a state that reached its end moves on (so its normalizedTime of
        // 1 or more is seen for one frame first), then time goes on by deltaTime * speed.
        internal void Advance(float deltaTime)
        {
            RuntimeAnimatorController.State s = State;
            if (!string.IsNullOrEmpty(s.next) && m_time >= s.length && runtimeAnimatorController.Find(s.next) is { } next)
            {
                m_time = s.length > 0f ? m_time - s.length : 0f;
                m_state = s = next;
            }
            m_time += deltaTime * speed;
            if (s.next == null && s.length > 0f) m_time %= s.length;
        }
    }
}
