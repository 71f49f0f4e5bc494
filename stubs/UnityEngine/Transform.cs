// Stand-in for the engine's Transform and RectTransform (UnityEngine): the hierarchy, local and
// world position, rotation and scale, sibling order, lookups by path, the UI rect fields, and
// screen points into a rect's space.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            SetParentInternal(p, -1);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = m_Parent != null ? m_Parent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive)
            {
                gameObject.Activate();
            }
            else if (wasActive && !nowActive)
            {
                gameObject.Deactivate();
            }
        }

        static float Div(float a, float b)
        {
            return b == 0 ? a : a / b;
        }

        internal void SetParentInternal(Transform p, int index)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else if (gameObject.m_Scene != null)
            {
                gameObject.m_Scene.roots.Remove(gameObject);
            }
            SceneData scene = gameObject.m_Scene ?? (m_Parent != null ? m_Parent.root.gameObject.m_Scene : null);
            gameObject.m_Scene = null;
            m_Parent = p;
            if (p != null)
            {
                if (index < 0 || index > p.m_Children.Count)
                {
                    p.m_Children.Add(this);
                }
                else
                {
                    p.m_Children.Insert(index, this);
                }
            }
            else if (scene != null)
            {
                gameObject.m_Scene = scene;
                scene.roots.Add(gameObject);
            }
        }

        internal void ReplaceWith(Transform other)
        {
            other.m_Parent = m_Parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = other;
            }
            other.m_Children.AddRange(m_Children);
            foreach (Transform c in m_Children)
            {
                c.m_Parent = other;
            }
            m_Children.Clear();
            CopyLocalTo(other);
        }

        internal virtual void CopyLocalTo(Transform other)
        {
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalRotation = m_LocalRotation;
            other.m_LocalScale = m_LocalScale;
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
            {
                // On an object with no parent this does nothing, unlike Unity, which reorders root
                // objects among their scene's roots.
                return;
            }
            m_Parent.m_Children.Remove(this);
            index = Math.Max(0, Math.Min(index, m_Parent.m_Children.Count));
            m_Parent.m_Children.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>
        /// Finds a descendant by a path of child names ("a/b/c"). Under a placeholder a missing
        /// child is made blank.
        /// </summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform c in cur.m_Children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    // Unity's Find returns null for any missing child, but here that happens only
                    // under a non-placeholder parent. Under a placeholder, the child is claimed
                    // from a scene-root sibling, taken from the scene's declared names, or created
                    // blank.
                    if (!cur.gameObject.m_Placeholder)
                    {
                        return null;
                    }
                    next = ClaimFromSceneRoot(cur, part) ?? DeclaredInScene(cur, part);
                }
                if (next == null)
                {
                    GameObject blank = new GameObject(part, true);
                    blank.m_Placeholder = true;
                    if (cur is RectTransform)
                    {
                        blank.MakeRectTransform();
                    }
                    blank.transform.SetParentInternal(cur, -1);
                    blank.Activate();
                    next = blank.transform;
                }
                cur = next;
            }
            return cur;
        }

        /// <summary>
        /// Under a placeholder scene's blank root, an object that a lookup made without knowing its
        /// parent (a lookup that searched all roots) belongs to the first of the blank root's
        /// children to ask for it by name: it moves there, so each path names one object.
        /// </summary>
        static Transform ClaimFromSceneRoot(Transform cur, string part)
        {
            Transform sceneRoot = cur.m_Parent;
            if (sceneRoot == null || sceneRoot.m_Parent != null || sceneRoot.gameObject.m_Scene == null || !sceneRoot.gameObject.m_Scene.placeholder)
            {
                return null;
            }
            foreach (Transform sibling in sceneRoot.m_Children)
            {
                if (sibling != cur && sibling.name == part)
                {
                    // A lookup here can reparent an existing object, which Unity's Find never
                    // does.
                    sibling.SetParentInternal(cur, -1);
                    return sibling;
                }
            }
            return null;
        }

        /// <summary>
        /// Under a placeholder scene's blank root, a name that the scene's data placed deeper (its
        /// layout, "&lt;scene&gt;.json") stands for that object, so a lookup by the bare name finds it.
        /// </summary>
        static Transform DeclaredInScene(Transform cur, string part)
        {
            SceneData scene = cur.gameObject.m_Scene;
            Transform t;
            if (cur.m_Parent == null && scene != null && scene.placeholder && scene.declared.TryGetValue(part, out t) && t != null)
            {
                return t;
            }
            return null;
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                // This stub multiplies local scales axis by axis up the chain and ignores rotation
                // between levels, while Unity's lossy scale accounts for rotated parents.
                Vector3 s = m_LocalScale;
                for (Transform p = m_Parent; p != null; p = p.m_Parent)
                {
                    s = new Vector3(s.x * p.m_LocalScale.x, s.y * p.m_LocalScale.y, s.z * p.m_LocalScale.z);
                }
                return s;
            }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 scaled = new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
            Vector3 local = m_LocalRotation * scaled + m_LocalPosition;
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            Vector3 unrotated = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
            return new Vector3(Div(unrotated.x, m_LocalScale.x), Div(unrotated.y, m_LocalScale.y), Div(unrotated.z, m_LocalScale.z));
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            // Here anchoredPosition is simply localPosition's x and y. In Unity it is measured
            // from the anchor reference point, so the two agree only when the anchors' reference
            // point sits at the parent's pivot.
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
            set
            {
                Vector2 delta = value - offsetMin;
                sizeDelta -= delta;
                anchoredPosition += new Vector2(delta.x * (1 - pivot.x), delta.y * (1 - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y)); }
            set
            {
                Vector2 delta = value - offsetMax;
                sizeDelta += delta;
                anchoredPosition += new Vector2(delta.x * pivot.x, delta.y * pivot.y);
            }
        }

        /// <summary>The rect in local space: the parent's size between the anchors plus sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                RectTransform p = m_Parent as RectTransform;
                Vector2 parentSize = p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
                float w = parentSize.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                float h = parentSize.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            RectTransform p = m_Parent as RectTransform;
            Vector2 parentSize = p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
            if (axis == Axis.Horizontal)
            {
                sizeDelta = new Vector2(size - parentSize.x * (anchorMax.x - anchorMin.x), sizeDelta.y);
            }
            else
            {
                sizeDelta = new Vector2(sizeDelta.x, size - parentSize.y * (anchorMax.y - anchorMin.y));
            }
        }

        internal override void CopyLocalTo(Transform other)
        {
            base.CopyLocalTo(other);
            RectTransform rt = other as RectTransform;
            if (rt != null)
            {
                rt.sizeDelta = sizeDelta;
                rt.anchorMin = anchorMin;
                rt.anchorMax = anchorMax;
                rt.pivot = pivot;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point in the rect's local space: a ray from the camera (with no camera, an
        /// overlay canvas, straight in from 100 in front of the screen pixel) meets the rect's
        /// plane; false if it never does.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float enter;
            if (!plane.Raycast(ray, out enter))
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(ray.GetPoint(enter));
            return true;
        }
    }
}
