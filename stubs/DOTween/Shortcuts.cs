// Stand-in for DOTween's API surface (DG.Tweening): DOTween statics, settings, controls and shortcuts.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static partial class DOTween
    {
        public static bool IsTweening(object targetOrId)
        {
            foreach (var t in tweens)
                if (t.active && t.parent == null && (!t.isComplete || !t.autoKill) && Matches(t, targetOrId)) return true;
            return false;
        }

        /// <summary>
        /// Returns nothing here, unlike DOTween's Kill, which returns the number of tweens it
        /// killed.
        /// </summary>
        public static void Kill(object targetOrId, bool complete = false)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                var t = tweens[i];
                if (t.active && t.parent == null && Matches(t, targetOrId)) t.Kill(complete);
            }
        }

        public static Sequence Sequence() { return Register(new DG.Tweening.Sequence()); }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Shortcuts.ColorTo(null, getter.Invoke, setter.Invoke, endValue, duration);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Shortcuts.FloatTo(null, getter.Invoke, setter.Invoke, endValue, duration);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Shortcuts.Alpha(null, getter.Invoke, setter.Invoke, endValue, duration);
        }

        internal static bool Matches(Tween t, object targetOrId)
        {
            return targetOrId != null && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId));
        }

        internal static Tweener Make<T>(object target, float duration, T end, Func<T> read,
            Action<T, T, float, float> write, Func<T, T, float> distance)
        {
            return Register(new TweenerCore<T>
            {
                target = target, duration = duration, endValue = end, read = read, write = write, distance = distance
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { return s.Add(s.duration, t, null); }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.Add(s.duration, null, callback); }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.lastInsert = s.duration; s.duration += interval; return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s.Add(atPosition, t, null); }
        public static Sequence Join(this Sequence s, Tween t) { return s.Add(s.lastInsert, t, null); }
        public static T From<T>(this T t) where T : Tweener { t.MakeFrom(); return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { t.id = objectId; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return t.active && t.isPlaying; }
        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }
        public static T Pause<T>(this T t) where T : Tween { t.isPlaying = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t.active && !t.isComplete) t.isPlaying = true; return t; }
        public static void Restart(this Tween t, bool includeDelay) { if (!t.active) return; t.Rewind(includeDelay); t.isPlaying = true; }
        public static void Rewind(this Tween t, bool includeDelay = true) { t.Rewind(includeDelay); }
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new TweenWait(t); }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Returns nothing here, unlike DOTween's DOKill, which returns the number of tweens it
        /// killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false) { DOTween.Kill(target, complete); }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Shortcuts.V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, -1, false);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Shortcuts.AxisTo(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration, false);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Shortcuts.Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcuts.V3(target, () => target.position, v => target.position = v, endValue, duration, -1, snapping);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return Shortcuts.Offset(target, () => target.localScale, v => target.localScale = v, duration, Shortcuts.Punch(punch, vibrato, elasticity));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return Shortcuts.Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Shortcuts.V3(target, () => target.localScale, v => target.localScale = v, endValue, duration, -1, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) { return Shortcuts.ScaleAxis(target, 0, endValue, duration); }
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) { return Shortcuts.ScaleAxis(target, 1, endValue, duration); }
        public static Tweener DOScaleZ(this Transform target, float endValue, float duration) { return Shortcuts.ScaleAxis(target, 2, endValue, duration); }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato)
        {
            return Shortcuts.Shake(target, () => target.position, v => target.position = v, duration, strength, vibrato);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            // The randomness argument is ignored in this stub, whereas DOTween uses it to vary the
            // direction of each shake step.
            return target.DOShakePosition(duration, new Vector3(strength, strength, 0f), vibrato);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato)
        {
            return Shortcuts.Shake(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), duration, strength, vibrato);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato)
        {
            return Shortcuts.Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato);
        }
    }

    // The Vector2 shortcuts run as Vector3 tweens with z = 0.
    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Shortcuts.V3(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, -1, false);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.AxisTo(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 1, endValue, duration, snapping);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Shortcuts.ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Shortcuts.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Shortcuts.FloatTo(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOPivotY(this RectTransform target, float endValue, float duration)
        {
            return Shortcuts.AxisTo(target, () => target.pivot, v => target.pivot = v, 1, endValue, duration, false);
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength, int vibrato, float randomness)
        {
            // As with DOShakePosition, randomness is ignored here, while DOTween uses it to vary
            // each shake direction.
            return Shortcuts.Shake(target, () => target.anchoredPosition, v => target.anchoredPosition = v, duration, new Vector3(strength, strength, 0f), vibrato);
        }
    }

    internal static class Shortcuts
    {
        static float F(float a, float b, float t) { return a + (b - a) * t; }
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t)); }
        static float Distance(Vector3 a, Vector3 b) { float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z; return (float)Math.Sqrt(x * x + y * y + z * z); }
        static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
        static Vector3 With(Vector3 v, int axis, float value)
        {
            return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
        }
        static float Snap(float v, bool snap) { return snap ? (float)Math.Round(v) : v; }

        internal static Tweener FloatTo(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return DOTween.Make(target, duration, end, get, (s, e, t, r) => set(F(s, e, t)), (s, e) => Math.Abs(e - s));
        }

        internal static Tweener ColorTo(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return DOTween.Make(target, duration, end, get, (s, e, t, r) => set(new Color(F(s.r, e.r, t), F(s.g, e.g, t), F(s.b, e.b, t), F(s.a, e.a, t))),
                (s, e) => (float)Math.Sqrt((e.r - s.r) * (e.r - s.r) + (e.g - s.g) * (e.g - s.g) + (e.b - s.b) * (e.b - s.b) + (e.a - s.a) * (e.a - s.a)));
        }

        // A Vector3 tween; with axis >= 0 only that component moves.
        internal static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, int axis, bool snap)
        {
            return DOTween.Make(target, duration, end, get, (s, e, t, r) =>
            {
                Vector3 v = Lerp(s, e, t);
                v = new Vector3(Snap(v.x, snap), Snap(v.y, snap), Snap(v.z, snap));
                set(axis < 0 ? v : With(get(), axis, Axis(v, axis)));
            }, (s, e) => axis < 0 ? Distance(s, e) : Math.Abs(Axis(e, axis) - Axis(s, axis)));
        }

        // Moves only the given component of a Vector3 value to end.
        internal static Tweener AxisTo(object target, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration, bool snap)
        {
            return V3(target, get, set, With(get(), axis, end), duration, axis, snap);
        }

        internal static Tweener ScaleAxis(Transform target, int axis, float end, float duration)
        {
            return AxisTo(target, () => target.localScale, v => target.localScale = v, axis, end, duration, false);
        }

        internal static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration)
        {
            return DOTween.Make(target, duration, new Color(0f, 0f, 0f, end), get, (s, e, t, r) =>
            {
                Color c = get();
                set(new Color(c.r, c.g, c.b, F(s.a, e.a, t)));
            }, (s, e) => Math.Abs(e.a - s.a));
        }

        internal static Tweener Rotate(Transform target, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration, RotateMode mode)
        {
            return DOTween.Make(target, duration, end, () => get().eulerAngles, (s, e, t, r) =>
            {
                if (mode == RotateMode.Fast) e = new Vector3(s.x + Wrap(e.x - s.x), s.y + Wrap(e.y - s.y), s.z + Wrap(e.z - s.z));
                set(Quaternion.Euler(Lerp(s, e, t)));
            }, Distance);
        }

        static float Wrap(float d)
        {
            d %= 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        // A tween that adds a path of offsets (by raw time 0..1, zero at both ends) to the start value.
        internal static Tweener Offset(Transform target, Func<Vector3> get, Action<Vector3> set, float duration, Func<float, Vector3> path)
        {
            return DOTween.Make(target, duration, Vector3.zero, get, (s, e, t, r) =>
            {
                Vector3 o = path(r);
                set(new Vector3(s.x + o.x, s.y + o.y, s.z + o.z));
            }, null);
        }

        // Random offsets, vibrato per second, shrinking to zero at the end.
        internal static Tweener Shake(Transform target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength, int vibrato)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            points[0] = points[n] = Vector3.zero;
            for (int k = 1; k < n; k++)
            {
                float fade = 1f - (float)k / n;
                points[k] = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x * fade,
                    UnityEngine.Random.Range(-1f, 1f) * strength.y * fade, UnityEngine.Random.Range(-1f, 1f) * strength.z * fade);
            }
            return Offset(target, get, set, duration, r =>
            {
                float f = Math.Max(0f, Math.Min(1f, r)) * n;
                int k = Math.Min(n - 1, (int)f);
                return Lerp(points[k], points[k + 1], f - k);
            });
        }

        // A bounce towards the punch vibrato times, decaying; elasticity scales the swings back.
        internal static Func<float, Vector3> Punch(Vector3 punch, int vibrato, float elasticity)
        {
            return r =>
            {
                r = Math.Max(0f, Math.Min(1f, r));
                float w = (float)Math.Sin(Math.PI * Math.Max(1, vibrato) * r) * (1f - r);
                if (w < 0f) w *= elasticity;
                return new Vector3(punch.x * w, punch.y * w, punch.z * w);
            };
        }
    }
}
