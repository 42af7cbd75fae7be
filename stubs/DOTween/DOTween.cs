// Stand-in for DOTween (DG.Tweening): tweens advanced each frame on the engine clock, with easing, delay, targets, kill and completion callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// This stub has only four eases, where DOTween has many more.
    /// </summary>
    public enum Ease { Linear, OutQuad, InBack, OutBack }

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal TweenCallback onComplete;
        internal bool active = true, started, paused;
        internal Action startup;      // reads the start value once the delay is over
        internal Action<float> apply; // writes the value for an eased 0..1 position

        // Returns true once the tween has reached its end.
        internal bool Advance(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return false;
                dt = -delay; delay = 0f;
            }
            if (!started) { started = true; startup?.Invoke(); }
            elapsed += dt;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            apply?.Invoke(Easing.Evaluate(ease, t));
            return t >= 1f;
        }

        internal void Complete()
        {
            if (!active) return;
            active = false;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal Tweener() { }
    }

    static class Easing
    {
        const float S = 1.70158f; // DOTween's default overshoot
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InBack: return t * t * ((S + 1f) * t - S);
                case Ease.OutBack: t -= 1f; return t * t * ((S + 1f) * t + S) + 1f;
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() => Hook();

        // Re-subscribing each time keeps the hooks alive whatever the loop does with its events on reset.
        static void Hook()
        {
            EngineLoop.OnReset -= Clear; EngineLoop.OnReset += Clear;
            EngineLoop.AfterUpdate -= Update; EngineLoop.AfterUpdate += Update;
        }

        static void Clear()
        {
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
        }

        /// <summary>
        /// sequencesCapacity is ignored in this stub, while DOTween reserves room for sequences
        /// too.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            if (tweens.Capacity < tweenersCapacity) tweens.Capacity = tweenersCapacity;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return Add(null, duration, () => from = getter(), e => setter(from + (endValue - from) * e));
        }

        /// <summary>
        /// This stub kills only tweens whose target equals the argument, while DOTween also kills
        /// tweens whose id matches it.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && t.target != null && Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        internal static Tweener Add(object target, float duration, Action startup, Action<float> apply)
        {
            Hook();
            var t = new Tweener { target = target, duration = duration, startup = startup, apply = apply };
            tweens.Add(t);
            return t;
        }

        static bool TargetGone(Tween t) => t.target is UnityEngine.Object o && o == null;

        static void Update()
        {
            if (tweens.Count == 0) return;
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.paused) continue;
                if (TargetGone(t)) { t.active = false; continue; } // like DOTween's safe mode
                if (t.Advance(dt * t.timeScale)) t.Complete();
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && t.active;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete)
            {
                if (!t.started) { t.started = true; t.startup?.Invoke(); }
                t.apply?.Invoke(1f);
                t.Complete();
            }
            t.active = false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return DOTween.Add(target, duration, () => from = target.position, e => target.position = from + (endValue - from) * e);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = default, to = new Vector3(endValue, endValue, endValue);
            return DOTween.Add(target, duration, () => from = target.localScale, e => target.localScale = from + (to - from) * e);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(target, duration, () => from = target.alpha, e => target.alpha = from + (endValue - from) * e);
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
