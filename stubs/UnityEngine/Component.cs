// Stand-in for the engine's Component, Behaviour and MonoBehaviour (UnityEngine): messages called
// by name (Awake, OnEnable, Start, Update, ...), coroutines and Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set
            {
                if (m_GameObject != null)
                {
                    m_GameObject.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            // A Transform is left in place here without any message, while Unity refuses it too
            // but logs an error.
            if (this is Transform)
            {
                return;
            }
            Teardown(m_GameObject.activeInHierarchy);
            m_GameObject.m_Components.Remove(this);
        }

        internal virtual void Teardown(bool wasActive)
        {
            m_Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.activeInHierarchy && m_Awoken)
                {
                    if (value)
                    {
                        CallEnable();
                    }
                    else
                    {
                        CallDisable();
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        internal void Wake()
        {
            if (m_Awoken)
            {
                return;
            }
            m_Awoken = true;
            Messages.Send(this, "Awake");
        }

        internal void CallEnable()
        {
            Messages.Send(this, "OnEnable");
        }

        internal void CallDisable()
        {
            Messages.Send(this, "OnDisable");
        }

        internal override void Teardown(bool wasActive)
        {
            if (m_Destroyed)
            {
                return;
            }
            if (wasActive && m_Awoken && m_Enabled)
            {
                CallDisable();
            }
            if (m_Awoken)
            {
                Messages.Send(this, "OnDestroy");
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                Engine.StopCoroutines(mb);
                Engine.CancelInvokes(mb, null);
            }
            m_Destroyed = true;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvokes(this, methodName);
        }
    }

    /// <summary>Finds and calls a message method by name, as the engine does.</summary>
    static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        public static MethodInfo Find(Type type, string name, Type[] args = null)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                s_Cache[type] = byName;
            }
            string key = args == null ? name : name + "/" + args.Length;
            MethodInfo found;
            if (byName.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == (args == null ? 0 : args.Length))
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            byName[key] = found;
            return found;
        }

        public static bool Send(Component target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length == 0 ? null : Array.ConvertAll(args, a => a == null ? typeof(object) : a.GetType()));
            if (m == null)
            {
                return false;
            }
            Call(target, m, args);
            return true;
        }

        public static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                object ret = m.Invoke(target, args.Length == 0 ? null : args);
                IEnumerator routine = ret as IEnumerator;
                // Any message that returns an IEnumerator, Update and Awake included, is run as a
                // coroutine here, while Unity runs only some messages, such as Start, as
                // coroutines.
                if (routine != null && target is MonoBehaviour)
                {
                    ((MonoBehaviour)target).StartCoroutine(routine);
                }
                return ret;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
