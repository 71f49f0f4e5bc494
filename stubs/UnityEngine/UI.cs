// Stand-in for the engine's UI (UnityEngine.UI): graphics keep their values, a button click runs
// its listeners, and nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        internal readonly List<Vector3> m_Vertices = new List<Vector3>();

        public int currentVertCount
        {
            get { return m_Vertices.Count; }
        }

        public void AddVert(Vector3 position)
        {
            m_Vertices.Add(position);
        }

        public void Clear()
        {
            m_Vertices.Clear();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        protected bool useLegacyMeshGeneration { get; set; }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform.rect;
            vh.AddVert(new Vector3(r.x, r.y));
            vh.AddVert(new Vector3(r.x, r.y + r.height));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height));
            vh.AddVert(new Vector3(r.x + r.width, r.y));
        }

        /// <summary>Not engine API: builds the mesh the engine would draw, for a look at it.</summary>
        public VertexHelper BuildMesh()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            return vh;
        }

        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            // This stub always returns true, where Unity also consults the object's canvas groups
            // and raycast filters.
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        float m_FillAmount = 1f;

        /// <summary>As the engine: kept within 0..1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
        protected Image()
        {
        }

        public void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            return true;
        }

        public override bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return IsRaycastLocationValid(sp, eventCamera);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;

        public void SetNativeSize()
        {
            if (texture != null)
            {
                rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;

        /// <summary>Width from the character count: half the font size a character.</summary>
        public float preferredWidth
        {
            get { return (text ?? "").Length * fontSize * 0.5f; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The pointer event is not read here, so any button counts as a click, unlike Unity,
            // which reacts only to the left button.
            if (isActiveAndEnabled && interactable)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        float m_Value;

        public float value
        {
            get { return m_Value; }
            // This setter only clamps, while Unity's also sends onValueChanged.
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class Scrollbar : Selectable
    {
        public float size = 0.2f;
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public bool childControlWidth;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// The body is empty, so no layout is recalculated, unlike Unity, which rebuilds the layout
        /// under this root at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            EventSystem.RaycastGraphics(transform, eventData.position, resultAppendList);
        }
    }
}
