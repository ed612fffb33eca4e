// Stand-in for DOTween (DG.Tweening): tweens stepped once a frame by StandIn.Engine.OnFrame, with eases, delays, unscaled time and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// DOTween's Ease also has Flash, InFlash, OutFlash and InOutFlash, which this stub lacks.
    /// </summary>
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public enum PathType { Linear, CatmullRom }

    /// <summary>
    /// DOTween's PathMode also has Ignore, TopDown2D and Sidescroller2D, but this stub has only
    /// Full3D.
    /// </summary>
    public enum PathMode { Full3D }

    public class Tween
    {
        internal readonly Object target;
        internal readonly float duration;
        internal float delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool unscaled, started, active = true;
        internal TweenCallback onStart, onUpdate, onComplete, onFinish;

        internal Tween(float duration, Object target)
        {
            this.duration = duration;
            this.target = target;
            TweenRunner.Add(this);
        }

        internal virtual void Begin() { }

        internal virtual void Apply(float t) { }

        public void Kill(bool complete = false)
        {
            if (complete) Complete();
            active = false;
        }

        public void Complete()
        {
            if (!active) return;
            delay = 0;
            StartOnce();
            if (!active) return;
            elapsed = duration;
            Apply(Eased(1f));
            Finish();
        }

        public bool IsPlaying() => active;

        /// <summary>
        /// DOTween's Elapsed takes an includeLoops flag, while this stub has no loops and no such
        /// argument.
        /// </summary>
        public float Elapsed() => elapsed;

        internal void Step(float dt)
        {
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
                delay = 0;
            }
            StartOnce();
            if (!active) return;
            elapsed = Math.Min(elapsed + dt, duration);
            float p = duration > 0 ? elapsed / duration : 1f;
            Apply(Eased(p));
            onUpdate?.Invoke();
            if (p >= 1f && active) Finish();
        }

        void StartOnce()
        {
            if (started) return;
            started = true;
            Begin();
            onStart?.Invoke();
        }

        void Finish()
        {
            active = false;
            onFinish?.Invoke();
            onComplete?.Invoke();
        }

        // A curve is read across its keys' time span.
        float Eased(float p)
        {
            if (curve == null) return Easing.Evaluate(ease, p);
            var keys = curve.keys;
            return curve.Evaluate(keys != null && keys.Length > 0 ? p * keys[keys.Length - 1].time : p);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(float duration, Object target) : base(duration, target) { }
    }

    sealed class ValueTween<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly T end;
        readonly Func<T, T, float, T> lerp;
        T start;

        internal ValueTween(Object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
            : base(duration, target)
        {
            this.get = get;
            this.set = set;
            this.end = end;
            this.lerp = lerp;
        }

        internal override void Begin() => start = get();

        internal override void Apply(float t) => set(lerp(start, end, t));
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// DOTween also has SetEase overloads that take an overshoot, or an amplitude and a period,
        /// for Back and Elastic eases; here those shapes are fixed in Easing.In.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (tweens.Count == 0)
            {
                StandIn.Engine.OnFrame -= Step;
                StandIn.Engine.OnFrame += Step;
            }
            tweens.Add(t);
        }

        internal static int KillAll()
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.active) n++;
                t.active = false;
            }
            tweens.Clear();
            return n;
        }

        static void Step(float dt, float unscaledDt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (!ReferenceEquals(t.target, null) && t.target == null)
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.Step(t.unscaled ? unscaledDt : dt);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogError("DOTween: a tween was killed by an error: " + e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            if (ease == Ease.Linear) return t;
            int family = (ease - Ease.InSine) / 3;
            switch ((ease - Ease.InSine) % 3)
            {
                case 0: return In(family, t);
                case 1: return 1 - In(family, 1 - t);
                default: return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
            }
        }

        // The "in" form of each family, in the order of Ease: Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Elastic, Back, Bounce.
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - MathF.Cos(t * MathF.PI / 2);
                case 1: case 2: case 3: case 4: return MathF.Pow(t, family + 1);
                case 5: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case 6: return 1 - MathF.Sqrt(Math.Max(0, 1 - t * t));
                case 7: return t <= 0 ? 0 : -MathF.Pow(2, 10 * (t - 1)) * MathF.Sin((t - 1.075f) * 2 * MathF.PI / 0.3f);
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1 - BounceOut(1 - t);
            }
        }

        static float BounceOut(float t)
        {
            const float k = 7.5625f, d = 2.75f;
            if (t < 1 / d) return k * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }
}
