// Stand-in for the tween library's extension methods (DG.Tweening): the transform shortcuts and
// DOKill (ShortcutExtensions), the UI shortcuts of the older layout (ShortcutExtensions46), control
// (TweenExtensions) and settings and sequence building (TweenSettingsExtensions).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, x => target.localScale = new Vector3(x.x, target.localScale.y, target.localScale.z), new Vector3(endValue, 0f, 0f), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, x => target.position = x, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = new Vector3(x.x, target.localPosition.y, target.localPosition.z), new Vector3(endValue, 0f, 0f), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = new Vector3(target.localPosition.x, x.y, target.localPosition.z), new Vector3(0f, endValue, 0f), duration);
        }

        /// <summary>Turns the world rotation to the end angles, each axis the shortest way round.</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Play(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(() => target.rotation, x => target.rotation = x, endValue, duration, LerpEuler), target);
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3.Lerp), target);
        }

        /// <summary>Kills every tween playing on target; gives how many.</summary>
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }

        static Quaternion LerpEuler(Quaternion start, Vector3 end, float t)
        {
            Vector3 from = start.eulerAngles;
            Vector3 turn = new Vector3(Shortest(from.x, end.x), Shortest(from.y, end.y), Shortest(from.z, end.z));
            return Quaternion.Euler(from + turn * t);
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }
    }

    public static class ShortcutExtensions46
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Vector2, Vector2, VectorOptions>(() => target.anchoredPosition, x => target.anchoredPosition = new Vector2(target.anchoredPosition.x, x.y), new Vector2(0f, endValue), duration, (a, b, t) => a + (b - a) * t), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<float, float, FloatOptions>(() => target.alpha, x => target.alpha = x, endValue, duration, Mathf.Lerp), target);
        }

        /// <summary>Fades the text's alpha only; its colour stays as it is.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Color, Color, ColorOptions>(() => target.color, x => target.color = new Color(target.color.r, target.color.g, target.color.b, x.a), new Color(0f, 0f, 0f, endValue), duration, DOTween.LerpColor), target);
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens play as soon as they are made and are never paused here, so this only hands the tween back.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>A null tween is let go, as the plug-in does (it only warns).</summary>
        public static void Kill(this Tween t)
        {
            if (t != null && t.m_Active)
            {
                t.DoKill();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return t.SetAutoKill(true);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.m_AutoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>Plays the tween loops times over (-1: for ever).</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_Loops = loops;
            return t;
        }

        /// <summary>Adds the tween after everything already in the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.Duration, t);
            return s;
        }

        /// <summary>Adds the tween to play together with the last one appended (or from the start).</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.LastStart, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        /// <summary>Adds a callback that fires when the sequence reaches this point.</summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(callback);
            return s;
        }
    }
}
