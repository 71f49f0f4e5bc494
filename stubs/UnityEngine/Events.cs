// Stand-in for the engine's events (UnityEngine.Events): listeners added in code, and persistent
// listeners (target and method name) that prefab data sets and Instantiate carries to the copy.
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners live in two lists. Code-added delegates each run with their exceptions logged.
    /// Persistent target and method-name pairs run first by reflection, are skipped when the target
    /// is gone, and are remapped by CloneFor to copied objects.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<KeyValuePair<Object, string>> m_Persistent = new List<KeyValuePair<Object, string>>();

        /// <summary>Not engine API: what the prefab data's wiring sets, a target and a method name.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            m_Persistent.Add(new KeyValuePair<Object, string>(target, methodName));
        }

        public abstract void RemoveAllListeners();

        protected void InvokePersistent(object[] args)
        {
            foreach (KeyValuePair<Object, string> p in m_Persistent.ToArray())
            {
                if (!p.Key)
                {
                    continue;
                }
                MethodInfo m = p.Key.GetType().GetMethod(p.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null)
                {
                    Messages.Call(p.Key, m, m.GetParameters().Length == 0 ? new object[0] : args);
                }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (KeyValuePair<Object, string> p in m_Persistent)
            {
                Object target;
                copy.m_Persistent.Add(new KeyValuePair<Object, string>(map.TryGetValue(p.Key, out target) ? target : p.Key, p.Value));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.Remove(call);
        }

        public override void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in m_Calls.ToArray())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
