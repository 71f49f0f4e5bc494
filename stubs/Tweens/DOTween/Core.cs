// Stand-in for the tween library's core (DG.Tweening.Core, DG.Tweening.Core.Easing): the tweener
// that moves one value from where it is to an end value, the getter/setter delegates it works
// through, and the ease (always linear here).
using System;
using DG.Tweening.Core.Easing;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Tweens a T1 value to a T2 end value; the start value is read when the tween first plays.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> m_Getter;
        readonly DOSetter<T1> m_Setter;
        readonly T2 m_EndValue;
        readonly float m_Duration;
        readonly Func<T1, T2, float, T1> m_Lerp;
        T1 m_StartValue;
        bool m_Started;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_Duration = duration;
            m_Lerp = lerp;
        }

        internal override float Duration
        {
            get { return m_Duration; }
        }

        internal override void Goto(float position)
        {
            if (!m_Started)
            {
                m_Started = true;
                m_StartValue = m_Getter();
            }
            m_Setter(m_Lerp(m_StartValue, m_EndValue, EaseManager.Evaluate(position, m_Duration)));
        }
    }
}

namespace DG.Tweening.Core.Easing
{
    internal static class EaseManager
    {
        /// <summary>Linear: the share of the duration passed, 1 for a tween of no length.</summary>
        internal static float Evaluate(float time, float duration)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            return time >= duration ? 1f : time / duration;
        }
    }
}
