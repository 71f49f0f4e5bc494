// Stand-in for the engine's Object (UnityEngine): names, Instantiate, Destroy and the engine's
// null rule (a destroyed object compares equal to null and is false in a condition).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;
        static int s_NextId = 1;
        readonly int m_Id = s_NextId++;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            return m_Id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other is Object)
            {
                return Compare(this, (Object)other);
            }
            return other == null && !IsAlive(this);
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        static bool Compare(Object a, Object b)
        {
            bool aNull = !IsAlive(a);
            bool bNull = !IsAlive(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Compare(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !Compare(a, b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            // In this stub a child object makes its whole root hierarchy persist, while the engine
            // keeps only root objects and warns when given a child.
            if (go != null)
            {
                Engine.MoveToDontDestroy(go.transform.root.gameObject);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    if (c is T && !c.m_Destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled))
                    {
                        return (T)(Object)c;
                    }
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject)
            {
                return Cloner.Clone((GameObject)original);
            }
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject copy = Cloner.Clone(c.gameObject);
                int index = c.gameObject.m_Components.IndexOf(c);
                return copy.m_Components[index];
            }
            // MemberwiseClone runs no field initializer, so in this stub the copy keeps the
            // original's id, and so its GetInstanceID and hash code, and its name gets no (Clone)
            // suffix; the engine gives an instantiated asset a new id and appends (Clone).
            Object o = (Object)original.MemberwiseClone();
            return o;
        }
    }

    /// <summary>
    /// Copies a hierarchy the way the engine does: every object and component, field values
    /// copied, references into the copied hierarchy pointed at the copies. Awake and OnEnable run
    /// once the whole copy stands.
    /// </summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = original.name + "(Clone)";
            copy.m_Placeholder = original.m_Placeholder;
            Engine.AddToActiveScene(copy);
            copy.Activate();
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.m_Placeholder = src.m_Placeholder;
            map[src] = dst;
            if (src.transform is RectTransform)
            {
                dst.MakeRectTransform();
            }
            src.transform.CopyLocalTo(dst.transform);
            map[src.transform] = dst.transform;
            if (parent != null)
            {
                dst.transform.SetParentInternal(parent, -1);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component nc = dst.CreateComponent(c.GetType());
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                CopyTree(child.gameObject, dst.transform, map);
            }
            return dst;
        }

        static readonly HashSet<Type> s_EngineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour)
        };

        /// <summary>
        /// In this stub every instance field declared below the engine base classes is copied,
        /// private and non-serialized ones included, and the copy shares with the original any
        /// reference other than an engine object, an array or generic list of them, or an event;
        /// the engine copies only serialized fields, duplicates serialized classes and lists, and
        /// leaves other fields at their initial values.
        /// </summary>
        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && !s_EngineBases.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType == false && typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array arr = value as Array;
            if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (value is UnityEngine.Events.UnityEventBase)
            {
                return ((UnityEngine.Events.UnityEventBase)value).CloneFor(map);
            }
            return value;
        }
    }
}
