// Stand-in for DOTween (DG.Tweening): transform tweens ticked by the engine frame clock (Engine.OnFrame).
/*
 * A tween reads its start value on its first frame, eases t = elapsed / duration, and at the end applies
 * the end value, leaves the running list and calls OnComplete. Tweens whose target was destroyed are dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InExpo, OutExpo, InBack, OutBack }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        static Tween() { Engine.OnFrame += Tick; }
        internal object target;
        internal float duration, elapsed, overshoot = 1.70158f;
        internal Ease ease = Ease.OutQuad;
        internal Action start;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        bool started;
        internal Tween() { running.Add(this); }
        static void Tick(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                if (t.target is UnityEngine.Object o && !o) { running.Remove(t); continue; }
                if (!t.started) { t.started = true; t.start?.Invoke(); }
                t.elapsed += dt;
                float f = t.duration > 0f ? Math.Min(1f, t.elapsed / t.duration) : 1f;
                t.apply(Evaluate(t.ease, f, t.overshoot));
                if (f < 1f) continue;
                running.Remove(t);
                t.onComplete?.Invoke();
            }
        }
        internal static int Kill(object target) => running.RemoveAll(t => ReferenceEquals(t.target, target));
        static float Evaluate(Ease e, float t, float s)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener() { }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The complete argument is ignored in this stub, so matching tweens are only removed and
        /// neither jump to their end values nor call OnComplete. DOTween with complete set to true
        /// finishes them first.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => Tween.Kill(target);

        static Tweener Make(Transform t, float duration, Ease ease, Action start, Action<float> apply)
        {
            return new Tweener { target = t, duration = duration, ease = ease, start = start, apply = apply };
        }
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        static Tweener Move(Transform t, Func<Vector3, Vector3> end, float duration, bool snapping)
        {
            Vector3 a = default(Vector3), b = default(Vector3);
            return Make(t, duration, Ease.OutQuad, () => { a = t.localPosition; b = end(a); },
                f => t.localPosition = Snap(a + (b - a) * f, snapping));
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Move(t, a => endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Move(t, a => new Vector3(endValue, a.y, a.z), duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Move(t, a => new Vector3(a.x, endValue, a.z), duration, snapping);

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 a = default(Vector3), d = default(Vector3);
            return Make(t, duration, Ease.OutQuad, () =>
            {
                a = t.localEulerAngles;
                // WorldAxisAdd and LocalAxisAdd both reach the last branch here, which adds
                // endValue to the local Euler angles. DOTween applies WorldAxisAdd as a rotation
                // around the world axes.
                d = mode == RotateMode.Fast ? new Vector3(Delta(a.x, endValue.x), Delta(a.y, endValue.y), Delta(a.z, endValue.z))
                    : mode == RotateMode.FastBeyond360 ? endValue - a : endValue;
            }, f => t.localEulerAngles = a + d * f);
        }

        /// Punch: swings vibrato times around the start value, decaying to it; elasticity (0..1) scales the back swings.
        static float Punch(float f, int vibrato, float elasticity)
        {
            float s = Mathf.Sin(f * Mathf.PI * Math.Max(1, vibrato)) * (1f - f);
            return s < 0f ? s * Mathf.Clamp01(elasticity) : s;
        }
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 a = default(Vector3);
            return Make(t, duration, Ease.Linear, () => a = t.localEulerAngles, f => t.localEulerAngles = a + punch * Punch(f, vibrato, elasticity));
        }
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector3 a = default(Vector3);
            return Make(t, duration, Ease.Linear, () => a = t.localPosition, f => t.localPosition = Snap(a + punch * Punch(f, vibrato, elasticity), snapping));
        }
    }
}
