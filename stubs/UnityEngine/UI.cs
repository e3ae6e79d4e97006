// Part of the plain stand-in for Unity (not Unity's code): canvases, UI graphics and the event
// system's pointer check. Nothing is drawn; a graphic only has a rectangle on the screen.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    // The mesh a graphic would draw: only its vertices.
    public class VertexHelper
    {
        internal readonly List<Vector3> vertices = new List<Vector3>();

        public void Clear() => vertices.Clear();
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        // Fills the graphic's screen rectangle as one quad.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (transform is RectTransform rt && rt.ScreenRect(out Vector2 min, out Vector2 max))
            {
                vh.vertices.Add(new Vector3(min.x, min.y, 0f));
                vh.vertices.Add(new Vector3(min.x, max.y, 0f));
                vh.vertices.Add(new Vector3(max.x, max.y, 0f));
                vh.vertices.Add(new Vector3(max.x, min.y, 0f));
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode
        {
            ScaleWithScreenSize = 1,
        }

        public enum ScreenMatchMode
        {
            Expand = 1,
        }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem s_current;

        // Made on first use, on an object kept through scene loads.
        public static EventSystem current
        {
            get
            {
                if (!s_current)
                {
                    var go = new GameObject("EventSystem");
                    s_current = go.AddComponent<EventSystem>();
                    DontDestroyOnLoad(go);
                }
                return s_current;
            }
        }

        // True when the current touch with that finger lies inside the screen rectangle of an
        // active, enabled raycast-target graphic whose canvases up the tree are all enabled.
        public bool IsPointerOverGameObject(int pointerId)
        {
            Touch[] touches = Runtime.CurrentTouches.Where(t => t.fingerId == pointerId).ToArray();
            if (touches.Length == 0) return false;
            Vector2 p = touches[0].position;
            foreach (GameObject go in Runtime.SceneObjects())
            {
                if (!go.activeInHierarchy || go.transform is not RectTransform rt) continue;
                Graphic g = go.GetComponent<Graphic>();
                if (!g || !g.enabled || !g.raycastTarget || !CanvasesEnabled(go.transform)) continue;
                if (rt.ScreenRect(out Vector2 min, out Vector2 max) && p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y)
                    return true;
            }
            return false;
        }

        static bool CanvasesEnabled(Transform t)
        {
            for (; t is not null; t = t.parent)
            {
                Canvas c = t.gameObject.GetComponent<Canvas>();
                if (c && !c.enabled) return false;
            }
            return true;
        }
    }
}
