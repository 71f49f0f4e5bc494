/*
 * Schedules callbacks against Unity game time in milliseconds. SetTimer replaces any timer that
 * has the same id and handler. CheckTimer must be called every frame; it fires due timers in order
 * of due time. A repeating timer moves its due time on by the interval rather than from now, so
 * after a late check it catches up over the following checks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QualeZo
{
    /// <summary>
    /// 定时器轴：SetTimer 注册，CheckTimer 每帧检查并回调 ITimer.OnTimer
    /// A timer is keyed by its id and handler; interval is in milliseconds of game time; callTimes
    /// uint.MaxValue repeats until killed.
    /// </summary>
    public class TimerAxis
    {
        class TimerInfo
        {
            public uint id;
            public ITimer handler;
            public uint interval;
            public uint callTimes;
            public long due;
            public string desc;
        }

        readonly List<TimerInfo> mTimers = new List<TimerInfo>();

        public void Create()
        {
            mTimers.Clear();
        }

        public void SetTimer(uint timerId, uint interval, ITimer handler, uint callTimes = uint.MaxValue, string desc = "")
        {
            KillTimer(timerId, handler);
            mTimers.Add(new TimerInfo
            {
                id = timerId,
                handler = handler,
                interval = interval,
                callTimes = callTimes,
                due = Now() + interval,
                desc = desc,
            });
        }

        public void KillTimer(uint timerId, ITimer handler)
        {
            // Handlers are compared by reference, so one id can run separately for different
            // handlers.
            mTimers.RemoveAll(t => t.id == timerId && t.handler == handler);
        }

        /// <summary>游戏时间，毫秒</summary>
        static long Now()
        {
            return (long)System.Math.Round(Time.time * 1000.0);
        }

        public void CheckTimer()
        {
            long now = Now();
            List<TimerInfo> due = mTimers.FindAll(t => t.due <= now);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (TimerInfo t in due)
            {
                // Skips a timer that an earlier callback in this same pass killed.
                if (!mTimers.Contains(t))
                {
                    continue;
                }
                // A finite timer counts down and is removed on its last call: callTimes 3 fires
                // three times.
                if (t.callTimes != uint.MaxValue && --t.callTimes == 0)
                {
                    mTimers.Remove(t);
                }
                else
                {
                    t.due += t.interval;
                }
                // Called after the bookkeeping, so the handler may set or kill this same timer
                // itself.
                t.handler.OnTimer(t.id);
            }
        }
    }
}
