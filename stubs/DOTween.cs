// Stand-in for DOTween (not DOTween itself): tweens that move a float or a transform's x or y from where it
// was to the end value over the duration, on scaled or unscaled time, linear or with Ease.InExpo's curve.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        InExpo
    }

    public class Tween
    {
    }

    public class Tweener : Tween
    {
        internal float from, to, duration, elapsed;
        internal Action<float> apply;
        internal Transform target;
        /// <summary>
        /// Left at Linear if SetEase is never called; DOTween's own default ease is OutQuad.
        /// </summary>
        internal Ease ease;
        internal bool unscaled;

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        // Moves the value one frame on; true once it has reached the end
        internal bool Advance()
        {
            if (target is not null && target == null)
            {
                return true;
            }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            if (ease == Ease.InExpo)
            {
                t = t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
            }
            apply(from + (to - from) * t);
            return elapsed >= duration;
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> running = new List<Tweener>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            // The getter is read here, when the tween is made; DOTween reads the start value when
            // the tween starts playing.
            return Add(new Tweener { from = getter(), to = endValue, duration = duration, apply = x => setter(x) });
        }

        internal static Tweener Add(Tweener tweener)
        {
            running.Add(tweener);
            return tweener;
        }

        internal static void Step()
        {
            foreach (Tweener tweener in running.ToArray())
            {
                if (tweener.Advance())
                {
                    running.Remove(tweener);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener { from = target.position.x, to = endValue, duration = duration, target = target, apply = x => target.position = new Vector3(x, target.position.y, target.position.z) });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener { from = target.position.y, to = endValue, duration = duration, target = target, apply = y => target.position = new Vector3(target.position.x, y, target.position.z) });
        }
    }
}
