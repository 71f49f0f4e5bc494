// Stand-in for the engine's GameObject (UnityEngine): components, active state, lookups, and the
// blank placeholder that stands for missing art (each lookup answered with a blank child or
// component of the name or type asked for).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// A game object owns its component list and always has a Transform. It counts as active only
    /// when it, every parent and its loaded scene allow it. SetActive walks the subtree to wake and
    /// enable behaviours, or to disable them and stop their coroutines. Lookups recurse through
    /// child transforms, skipping destroyed components and, unless asked otherwise, objects
    /// inactive themselves. DestroyNow tears down children first, then components, then detaches
    /// the object from its parent or scene.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Placeholder;
        internal SceneData m_Scene;
        Transform m_Transform;

        /// <summary>
        /// Any int is accepted here, while Unity rejects a layer outside 0 to 31.
        /// </summary>
        public int layer;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
            Engine.AddToActiveScene(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool detached)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted here, unlike Unity, which throws for a tag that is not
            // defined.
            set { m_Tag = value; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        /// <summary>Active itself, its parents active, and standing in a loaded scene.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                Transform p = m_Transform.parent;
                if (p == null)
                {
                    return m_Scene != null && m_Scene.isLoaded;
                }
                return p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            if (value)
            {
                m_ActiveSelf = true;
                if (activeInHierarchy)
                {
                    Activate();
                }
            }
            else
            {
                bool was = activeInHierarchy;
                if (was)
                {
                    Deactivate();
                }
                m_ActiveSelf = false;
            }
        }

        /// <summary>Awake (once) and OnEnable for every live behaviour in this subtree.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b.m_Destroyed)
                {
                    b.Wake();
                    if (b.enabled && activeInHierarchy)
                    {
                        b.CallEnable();
                    }
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.Activate();
            }
        }

        internal void Deactivate()
        {
            foreach (Component c in m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b.m_Destroyed && b.m_Awoken && b.enabled)
                {
                    b.CallDisable();
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Engine.StopCoroutines(mb);
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    child.gameObject.Deactivate();
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null)
            {
                throw new ArgumentNullException("componentType");
            }
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return MakeRectTransform();
            }
            // Only m_Type0 of each RequireComponent is honoured here, while Unity also adds the
            // types in m_Type1 and m_Type2.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponentNoCreate(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = CreateComponent(componentType);
            Behaviour b = c as Behaviour;
            if (b != null && activeInHierarchy)
            {
                b.Wake();
                if (b.enabled && activeInHierarchy && !b.m_Destroyed)
                {
                    b.CallEnable();
                }
            }
            return c;
        }

        internal Component CreateComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.Register(c);
            return c;
        }

        internal RectTransform MakeRectTransform()
        {
            RectTransform rt = m_Transform as RectTransform;
            if (rt != null)
            {
                return rt;
            }
            rt = new RectTransform();
            rt.m_GameObject = this;
            m_Transform.ReplaceWith(rt);
            m_Components[m_Components.IndexOf(m_Transform)] = rt;
            m_Transform = rt;
            return rt;
        }

        internal Component GetComponentNoCreate(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component c = GetComponentNoCreate(type);
            if (c == null && m_Placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                c = AddComponent(type);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            Collect(this, includeInactive, results);
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !go.m_ActiveSelf)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    results.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.gameObject, includeInactive, results);
            }
        }

        /// <summary>
        /// Finds an active object by name, or by path from a root when the name holds '/'. In a
        /// placeholder scene a missing object is made blank under that path.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.LoadedRoots())
            {
                if (name.IndexOf('/') >= 0)
                {
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                else
                {
                    GameObject found = FindByName(root, name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            SceneData active = Engine.ActiveSceneData;
            if (active != null && active.placeholder && active.roots.Count > 0)
            {
                // The blank root stands for the scene's roots: what is asked for is made under it.
                return active.roots[0].transform.Find(name.TrimStart('/')).gameObject;
            }
            return null;
        }

        static GameObject FindByName(GameObject go, string name)
        {
            if (!go.m_ActiveSelf)
            {
                return null;
            }
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindByName(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in m_Components.ToArray())
            {
                c.Teardown(wasActive);
            }
            m_Destroyed = true;
            if (m_Transform.parent != null)
            {
                m_Transform.parent.m_Children.Remove(m_Transform);
                m_Transform.m_Parent = null;
            }
            if (m_Scene != null)
            {
                m_Scene.roots.Remove(this);
                m_Scene = null;
            }
        }
    }
}
