// Stand-in for the tween library's tween types (DG.Tweening): Tween, Tweener, Sequence, TweenCallback,
// RotateMode. A tween plays on the engine's frame clock, interpolates linearly (eases are not
// modelled) and fires its callbacks when it reaches them.
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>How DORotate turns. Only the default, the shortest way round, is played.</summary>
    public enum RotateMode
    {
        Fast = 0
    }

    /// <summary>A tween or a sequence: position in the current loop, loops, completion, kill.</summary>
    public abstract class Tween
    {
        internal bool m_Active = true;
        internal bool m_Complete;
        internal bool m_AutoKill = true;
        internal int m_Loops = 1;
        internal int m_CompletedLoops;
        internal float m_Position;
        internal Sequence m_Owner;
        internal TweenCallback m_OnComplete;
        /// <summary>The engine object the tween animates (null for DOTween.To): once destroyed, the tween stops.</summary>
        internal UnityEngine.Object m_Target;

        /// <summary>Length of one loop in seconds.</summary>
        internal abstract float Duration { get; }

        /// <summary>Brings the animated values (and the callbacks passed) to this position in the current loop.</summary>
        internal abstract void Goto(float position);

        /// <summary>A new loop begins.</summary>
        internal virtual void Rewind()
        {
        }

        internal bool TargetDestroyed
        {
            get { return !ReferenceEquals(m_Target, null) && m_Target == null; }
        }

        /// <summary>Plays dt seconds on; at the end of the last loop completes and fires OnComplete.</summary>
        internal void Advance(float dt)
        {
            m_Position += dt;
            while (true)
            {
                if (m_Position < Duration)
                {
                    Goto(m_Position);
                    return;
                }
                Goto(Duration);
                if (!m_Active)
                {
                    return;
                }
                m_CompletedLoops++;
                if (m_Loops >= 0 && m_CompletedLoops >= m_Loops)
                {
                    m_Position = Duration;
                    m_Complete = true;
                    if (m_OnComplete != null)
                    {
                        m_OnComplete();
                    }
                    return;
                }
                m_Position -= Duration;
                Rewind();
                if (Duration <= 0f)
                {
                    // An endless loop of no length plays once a frame.
                    return;
                }
            }
        }

        internal virtual void DoKill()
        {
            m_Active = false;
            DOTween.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>Tweens and callbacks laid out on a timeline, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Item> m_Items = new List<Item>();
        float m_Duration;
        float m_LastStart;

        internal Sequence()
        {
        }

        internal override float Duration
        {
            get { return m_Duration; }
        }

        /// <summary>Puts the tween at start on the timeline; it no longer plays on its own.</summary>
        internal void Insert(float start, Tween tween)
        {
            DOTween.Remove(tween);
            tween.m_Owner = this;
            Add(new Item { start = start, tween = tween });
            m_LastStart = start;
            float end = start + (tween.m_Loops < 0 ? 0f : tween.Duration * tween.m_Loops);
            if (end > m_Duration)
            {
                m_Duration = end;
            }
        }

        internal void AddInterval(float interval)
        {
            m_Duration += interval;
        }

        internal void AddCallback(TweenCallback callback)
        {
            Add(new Item { start = m_Duration, callback = callback });
        }

        internal float LastStart
        {
            get { return m_LastStart; }
        }

        // Items stay in time order; those at the same time keep the order they were added in.
        void Add(Item item)
        {
            int i = m_Items.Count;
            while (i > 0 && m_Items[i - 1].start > item.start)
            {
                i--;
            }
            m_Items.Insert(i, item);
        }

        internal override void Goto(float position)
        {
            foreach (Item item in m_Items.ToArray())
            {
                if (!m_Active)
                {
                    return;
                }
                if (item.done || position < item.start)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                    continue;
                }
                Tween t = item.tween;
                if (!t.m_Active || t.TargetDestroyed)
                {
                    item.done = true;
                    continue;
                }
                float local = position - item.start;
                if (local >= t.Duration)
                {
                    t.Goto(t.Duration);
                    item.done = true;
                    if (t.m_OnComplete != null)
                    {
                        t.m_OnComplete();
                    }
                }
                else
                {
                    t.Goto(local);
                }
            }
        }

        internal override void Rewind()
        {
            foreach (Item item in m_Items)
            {
                item.done = false;
                if (item.tween != null)
                {
                    item.tween.Rewind();
                }
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Item item in m_Items)
            {
                if (item.tween != null)
                {
                    item.tween.DoKill();
                }
            }
        }
    }
}
