// Stand-in for DOTween (DG.Tweening): not DOTween. Tweens advance with the engine's frames: after
// the delay the value moves from where it is then to its end over the duration (punches and
// shakes end where they began); OnComplete runs once at the end; DOKill stops without completing.
// Every ease is linear.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { InSine, OutBack, OutElastic }
    public enum RotateMode { Fast, LocalAxisAdd }

    public class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal Func<Action<float>> begin;
        Action<float> apply;
        internal TweenCallback complete;
        internal bool killed;

        public Tween SetDelay(float seconds) { delay = seconds; return this; }
        public Tween SetEase(Ease ease) { return this; }
        public Tween OnComplete(TweenCallback action) { complete = action; return this; }

        internal bool Update(float dt)
        {
            if (killed || (target is UnityEngine.Object o && o == null)) return false;
            if (delay > 0) { delay -= dt; if (delay > 0) return true; dt = -delay; }
            if (apply == null) apply = begin();
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
            apply(t);
            if (t < 1f) return true;
            complete?.Invoke();
            return false;
        }
    }

    public static class TweenManager
    {
        static List<Tween> tweens = new List<Tween>();
        internal static void Clear() { tweens.Clear(); }
        internal static Tween Add(object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tween { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }
        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray()) if (!t.Update(dt)) tweens.Remove(t);
        }
        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target != target) continue;
                tweens.Remove(t);
                t.killed = true;
                // With complete set, only OnComplete runs and the value stays where it was, unlike
                // DOTween, which first moves the tween to its end.
                if (complete) t.complete?.Invoke();
                n++;
            }
            return n;
        }
    }

    public static class ShortcutExtensions
    {
        static Tween Move(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, float, Vector3> at)
        {
            return TweenManager.Add(t, duration, () => { Vector3 from = get(); return k => set(at(from, k)); });
        }

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, duration, () => t.localScale, v => t.localScale = v, (from, k) => Vector3.Lerp(from, endValue, k));
        }
        public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            bool add = mode == RotateMode.LocalAxisAdd;
            return Move(t, duration, () => t.eulerAngles, v => t.eulerAngles = v,
                (from, k) => add ? from + endValue * k : Vector3.Lerp(from, endValue, k));
        }
        static Vector3 Punch(Vector3 from, Vector3 punch, int vibrato, float k)
        {
            return from + punch * ((1f - k) * Mathf.Sin(k * Mathf.PI * Math.Max(1, vibrato)));
        }
        /// <summary>
        /// elasticity is ignored here, unlike DOTween, where it sets how far the punch swings back
        /// past the start.
        /// </summary>
        public static Tween DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, (from, k) => Punch(from, punch, vibrato, k));
        }
        public static Tween DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Move(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, (from, k) => Punch(from, punch, vibrato, k));
        }
        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Move(t, duration, () => t.localScale, v => t.localScale = v, (from, k) => Punch(from, punch, vibrato, k));
        }
        /// <summary>
        /// randomness is ignored and all three axes get the same random offset each frame, unlike
        /// DOTween, which shakes the axes apart.
        /// </summary>
        public static Tween DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
        {
            return Move(t, duration, () => t.localScale, v => t.localScale = v,
                (from, k) => k >= 1f ? from : from + Vector3.one * (strength * (1f - k) * (UnityEngine.Random.value * 2f - 1f)));
        }
        public static int DOKill(this Transform t, bool complete = false) { return TweenManager.Kill(t, complete); }

        public static Tween DOFloat(this Material m, float endValue, string property, float duration)
        {
            return TweenManager.Add(m, duration, () =>
            {
                float from = m.GetFloat(property);
                return k => m.SetFloat(property, from + (endValue - from) * k);
            });
        }
    }
}
