/*
 * Routes events through one shared instance, with listeners stored per integer key. The enum
 * overloads convert with Convert.ToInt32, so an enum value and its number reach the same list.
 * Dispatch walks a copy of the list, so a callback may add or remove listeners, itself included,
 * without disturbing the current round. Each listener gets the id in the form the dispatcher
 * passed, enum or int, plus the content.
 */
using System;
using System.Collections.Generic;

namespace QualeZo
{
    /// <summary>
    /// 事件回调：事件 id 和内容
    /// </summary>
    public delegate void EventCallback(object eventId, object content);

    /// <summary>
    /// 事件中心：按事件 id 注册、移除、派发。Ids are enum values or their int; a listener gets the id as
    /// it was dispatched and the content.
    /// </summary>
    public class EventEngine
    {
        /// <summary>
        /// A key keeps its list, possibly empty, after its last listener is removed; only
        /// RemoveAllEventListener drops the key itself.
        /// </summary>
        readonly Dictionary<int, List<EventCallback>> mListeners = new Dictionary<int, List<EventCallback>>();

        public static EventEngine Instance
        {
            get { return Singleton<EventEngine>.Instance; }
        }

        public void AddEventListener(Enum eventId, EventCallback callback)
        {
            AddEventListener(Convert.ToInt32(eventId), callback);
        }

        public void AddEventListener(int eventId, EventCallback callback)
        {
            List<EventCallback> list;
            if (!mListeners.TryGetValue(eventId, out list))
            {
                list = new List<EventCallback>();
                mListeners[eventId] = list;
            }
            // Delegates compare equal when they share target and method, so adding the same
            // handler again is ignored and it is never called twice per dispatch.
            if (!list.Contains(callback))
            {
                list.Add(callback);
            }
        }

        public void RemoveEventListener(Enum eventId, EventCallback callback)
        {
            RemoveEventListener(Convert.ToInt32(eventId), callback);
        }

        public void RemoveEventListener(int eventId, EventCallback callback)
        {
            List<EventCallback> list;
            if (mListeners.TryGetValue(eventId, out list))
            {
                // Does nothing when the key or the callback is absent.
                list.Remove(callback);
            }
        }

        public void RemoveAllEventListener(Enum eventId)
        {
            mListeners.Remove(Convert.ToInt32(eventId));
        }

        public void DispatchEvent(Enum eventId, object content = null)
        {
            // Listeners get the boxed enum, not its number, so a handler can cast it back to the
            // enum type.
            Dispatch(Convert.ToInt32(eventId), eventId, content);
        }

        public void DispatchEvent(int eventId, object content = null)
        {
            Dispatch(eventId, eventId, content);
        }

        void Dispatch(int key, object eventId, object content)
        {
            List<EventCallback> list;
            if (!mListeners.TryGetValue(key, out list))
            {
                return;
            }
            foreach (EventCallback callback in list.ToArray())
            {
                callback(eventId, content);
            }
        }
    }
}
