// Stand-in for DOTween's tween types and its update loop (DG.Tweening): a small working replacement.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    // Only so that `using DG.Tweening.Plugins.Options;` resolves: the shortcuts here return Tweener.
    public struct FloatOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only nine of DOTween's eases exist here; DOTween also defines others such as InQuad,
    /// OutCubic and InOutSine, and code that uses them will not compile against this stub.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, OutQuad, InOutQuad, InBack, OutBack, InOutBack, OutElastic }
    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween also has the WorldAxisAdd and LocalAxisAdd rotate modes, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal object target, id;
        internal Sequence parent;
        internal float duration, delay, delayElapsed, position;
        internal int created;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, isPlaying = true, isComplete, started, delayDone, autoKill = true, speedBased;
        internal TweenCallback onComplete, onStepComplete, onUpdate, onKill;

        const float Epsilon = 1e-5f;   // absorbs the rounding of summed frame times

        internal int Loops { get { return loops < 0 ? (parent != null ? 1 : -1) : Math.Max(1, loops); } }
        internal float Full { get { return Loops < 0 ? float.PositiveInfinity : duration * Loops; } }
        internal float Total { get { return isComplete ? duration * Loops : completedLoops * duration + position; } }
        internal bool Dead { get { return target is UnityEngine.Object o && o == null; } }

        internal virtual void Startup() { }
        internal abstract void Render(int cycle, float pos, bool callbacks);

        internal void Advance(float dt)
        {
            if (!delayDone)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Epsilon) return;
                dt = Math.Max(0f, delayElapsed - delay);
                delayDone = true;
            }
            Goto(Total + dt, true);
        }

        // Moves to a time past the delay (negative: before the start); fires callbacks if asked.
        internal void Goto(float to, bool callbacks)
        {
            if (!started) { started = true; Startup(); }
            int L = Loops, prev = completedLoops, nl;
            bool wasComplete = isComplete, done;
            float np;
            if (to < 0f) { nl = 0; np = 0f; done = false; }
            else if (duration <= 0f) { nl = L < 0 ? prev + 1 : L; np = 0f; done = true; }
            else if (L > 0 && to >= duration * L - Epsilon) { nl = L; np = duration; done = true; }
            else { nl = (int)((to + Epsilon) / duration); np = Math.Max(0f, to - nl * duration); done = false; }
            int last = done ? Math.Max(0, nl - 1) : nl;
            if (duration > 0f)
                for (int c = Math.Max(prev, last - 2); c < last; c++)
                {
                    Render(c, duration, callbacks);
                    if (loopType == LoopType.Restart && this is Sequence) Render(c + 1, 0f, false);
                    if (!active) return;
                }
            completedLoops = nl;
            position = np;
            isComplete = done && L > 0;
            Render(last, done ? duration : np, callbacks);
            if (!callbacks) return;
            DOTween.Fire(onUpdate);
            if (!active) return;
            if (nl > prev) DOTween.Fire(onStepComplete);
            if (!active) return;
            if (isComplete && !wasComplete)
            {
                if (parent == null) isPlaying = false;
                DOTween.Fire(onComplete);
            }
        }

        internal float Cycle(int cycle, float pos)
        {
            float t = duration > 0f ? pos / duration : (isComplete ? 1f : 0f);
            return loopType == LoopType.Yoyo && (cycle & 1) == 1 ? 1f - t : t;
        }

        internal void Rewind(bool includeDelay)
        {
            if (!active) return;
            if (started && (Total > 0f || isComplete)) Goto(-1f, false);
            completedLoops = 0;
            position = 0f;
            isComplete = false;
            isPlaying = false;
            if (includeDelay) { delayElapsed = 0f; delayDone = false; }
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && !isComplete && loops >= 0)
            {
                delayDone = true;
                Goto(Full, true);
                if (!active) return;
            }
            active = false;
            isPlaying = false;
            if (this is Sequence s) foreach (var item in s.items) if (item.tween != null) item.tween.active = false;
            DOTween.Fire(onKill);
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void Apply(float eased, float raw);
        internal abstract void MakeFrom();

        internal override void Render(int cycle, float pos, bool callbacks)
        {
            if (Dead) return;
            float t = Cycle(cycle, pos);
            Apply(DOTween.Evaluate(ease, t), t);
        }
    }

    // A tweener over values of type T; reading, writing and the speed-based distance are supplied
    // by the shortcut that made it.
    internal sealed class TweenerCore<T> : Tweener
    {
        internal Func<T> read;
        internal Action<T, T, float, float> write;   // start, end, eased t, raw t
        internal Func<T, T, float> distance;
        internal T startValue, endValue;

        internal override void Startup()
        {
            startValue = read();
            if (speedBased && parent == null && duration > 0f)
                duration = distance == null ? 0f : distance(startValue, endValue) / duration;
        }

        internal override void Apply(float eased, float raw) { write(startValue, endValue, eased, raw); }

        internal override void MakeFrom()
        {
            T current = read();
            startValue = endValue;
            endValue = current;
            started = true;
            write(startValue, endValue, 0f, 0f);
        }
    }

    public sealed class Sequence : Tween
    {
        internal struct Item { public float at; public Tween tween; public TweenCallback callback; }
        internal readonly List<Item> items = new List<Item>();
        internal float lastInsert, rendered = -1f;

        internal Sequence() { }

        internal Sequence Add(float at, Tween t, TweenCallback callback)
        {
            lastInsert = at;
            if (t != null)
            {
                t.parent = this;
                t.isPlaying = false;
                duration = Math.Max(duration, at + t.delay + t.Full);
            }
            else duration = Math.Max(duration, at);
            items.Add(new Item { at = at, tween = t, callback = callback });
            return this;
        }

        internal override void Render(int cycle, float pos, bool callbacks)
        {
            float to = Cycle(cycle, pos) * duration, from = rendered;
            rendered = to;
            if (to >= from)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    var it = items[i];
                    if (it.callback != null) { if (callbacks && it.at > from && it.at <= to) DOTween.Fire(it.callback); continue; }
                    var t = it.tween;
                    float s = it.at + t.delay;
                    if (!t.active || to < s) continue;
                    float ct = Math.Min(to - s, t.Full);
                    if (!t.started || ct != t.Total || (ct >= t.Full && !t.isComplete)) t.Goto(ct, callbacks);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var t = items[i].tween;
                    if (t == null || !t.active || !t.started) continue;
                    float ct = to - (items[i].at + t.delay);
                    if (ct < 0f) { if (t.Total > 0f || t.isComplete) t.Goto(-1f, false); }
                    else if (Math.Min(ct, t.Full) != t.Total) t.Goto(Math.Min(ct, t.Full), false);
                }
                if (to <= 0f) rendered = -1f;
            }
        }
    }

    // Waits in a coroutine until the tween completes or is killed.
    internal sealed class TweenWait : CustomYieldInstruction
    {
        readonly Tween tween;
        internal TweenWait(Tween t) { tween = t; }
        public override bool keepWaiting { get { return tween.active && !tween.isComplete; } }
    }

    // The hidden "[DOTween]" object's behaviour: advances every tween once per frame.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(Time.deltaTime); }
        void OnDestroy() { if (ReferenceEquals(DOTween.driver, this)) DOTween.tweens.Clear(); }
    }

    public static partial class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static DOTweenComponent driver;

        internal static T Register<T>(T t) where T : Tween
        {
            if (driver == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            t.created = Time.frameCount;
            tweens.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            int now = Time.frameCount;
            int n = tweens.Count;
            for (int i = 0; i < n; i++)
            {
                var t = tweens[i];
                if (!t.active || t.parent != null || t.created == now) continue;
                if (t.Dead) { t.active = false; continue; }
                if (!t.isPlaying) continue;
                try
                {
                    t.Advance(dt);
                    if (t.active && t.isComplete && t.autoKill) t.Kill(false);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f, pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2f);
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s2 + 1f) * t - s2));
                    t -= 2f;
                    return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * 2 * pi / 0.3f)) + 1f;
            }
            return t;
        }
    }
}
