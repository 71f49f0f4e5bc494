// Stand-in for the engine's event system (UnityEngine.EventSystems): pointer events and a raycast
// over the UI graphics under a screen point (overlay canvas: world units are screen pixels).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Pointer events reach handlers through a raycast over the Graphic components of every loaded
    /// root; it keeps active raycast targets whose transformed rect holds the point and whose own
    /// Raycast agrees, and sorts them deepest first.
    /// </summary>
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public int depth;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored here, unlike Unity, which keeps it on the event
        /// data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public RaycastResult pointerCurrentRaycast;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        public static EventSystem current
        {
            get { return s_Current; }
            set { s_Current = value; }
        }

        void OnEnable()
        {
            if (s_Current == null)
            {
                s_Current = this;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject root in Engine.LoadedRoots())
            {
                RaycastGraphics(root.transform, eventData.position, raycastResults);
            }
            raycastResults.Sort((a, b) => b.depth.CompareTo(a.depth));
        }

        /// <summary>Graphics under the point, the one drawn last (deepest in hierarchy order) first.</summary>
        internal static void RaycastGraphics(Transform root, Vector2 point, List<RaycastResult> results)
        {
            int depth = results.Count;
            foreach (Graphic g in root.gameObject.GetComponentsInChildren<Graphic>())
            {
                depth++;
                if (!g.raycastTarget || !g.isActiveAndEnabled)
                {
                    continue;
                }
                Rect r = g.rectTransform.rect;
                Vector3 min = g.transform.TransformPoint(new Vector3(r.x, r.y));
                Vector3 max = g.transform.TransformPoint(new Vector3(r.x + r.width, r.y + r.height));
                if (point.x >= Mathf.Min(min.x, max.x) && point.x <= Mathf.Max(min.x, max.x)
                    && point.y >= Mathf.Min(min.y, max.y) && point.y <= Mathf.Max(min.y, max.y)
                    && g.Raycast(point, Camera.main))
                {
                    results.Add(new RaycastResult { gameObject = g.gameObject, depth = depth });
                }
            }
            results.Sort((a, b) => b.depth.CompareTo(a.depth));
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (h, d) => h.OnPointerClick((PointerEventData)d); }
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool handled = false;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled))
                {
                    // A handler's exception escapes here, while Unity's Execute catches and logs
                    // it.
                    functor((T)(object)c, eventData);
                    handled = true;
                }
            }
            return handled;
        }
    }
}
