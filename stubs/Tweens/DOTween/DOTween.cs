// Stand-in for the tween library's entry point (DG.Tweening.DOTween): makes sequences and generic
// tweens, and plays every tween on the engine stand-in's frame clock (Engine.LateTick, right after
// the Update pass). Engine.Reset drops all tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static bool s_Hooked;

        /// <summary>An empty sequence; it starts playing on the next frame.</summary>
        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Play(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3.Lerp), null);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Play(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, LerpColor), null);
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
        }

        /// <summary>Starts a new tween on target (null for none); it plays from the next frame.</summary>
        internal static T Play<T>(T tween, UnityEngine.Object target) where T : Tween
        {
            tween.m_Target = target;
            Add(tween);
            return tween;
        }

        static void Add(Tween tween)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                Engine.LateTick += Update;
                Engine.Resetting += s_Tweens.Clear;
            }
            s_Tweens.Add(tween);
        }

        internal static int Kill(UnityEngine.Object target)
        {
            int killed = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Active && ReferenceEquals(t.m_Target, target))
                {
                    t.DoKill();
                    killed++;
                }
            }
            return killed;
        }

        internal static void Remove(Tween tween)
        {
            s_Tweens.Remove(tween);
        }

        /// <summary>One frame: every playing tween moves on by the frame's time; done ones are killed unless SetAutoKill(false).</summary>
        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Complete)
                {
                    continue;
                }
                if (t.TargetDestroyed)
                {
                    t.DoKill();
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    // As the library's safe mode: the error is logged and that tween ends.
                    Debug.LogException(e);
                    t.DoKill();
                    continue;
                }
                if (t.m_Complete && t.m_AutoKill)
                {
                    t.DoKill();
                }
            }
        }
    }
}
