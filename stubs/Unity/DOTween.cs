// Replacement for DOTween (DG.Tweening): tweens of a local position or of a value, driven by the
// engine stand-in's frame loop. Every ease runs as Linear.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Unset,
        Linear,
        InElastic,
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal bool autoKill = true;
        internal bool paused;
        internal bool begun;
        internal TweenCallback onUpdate;

        internal abstract void Begin();

        internal abstract void Apply(float t);
    }

    public abstract class Tweener : Tween
    {
    }

    internal class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T end;
        private T start;

        public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Begin()
        {
            start = getter();
        }

        internal override void Apply(float t)
        {
            setter(lerp(start, end, t));
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweens.Add(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t), null);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Tweens.Add(new ValueTweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t)), null);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // Snapping is ignored here; in DOTween it rounds the moved values to whole numbers.
            return Tweens.Add(new ValueTweener<Vector3>(() => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.Lerp), target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Add(new ValueTweener<float>(() => target.localPosition.x, v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z), endValue, duration, (a, b, t) => a + (b - a) * t), target);
        }

        /// <summary>Pauses every tween of this target.</summary>
        public static int DOPause(this Component target)
        {
            return Tweens.Pause(target);
        }

        /// <summary>Kills every tween of this target.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            // The complete flag is ignored, so tweens are removed where they stand. In DOTween,
            // complete set to true first sends them to their end values.
            return Tweens.Kill(target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // The ease is ignored, so every tween runs linearly; DOTween applies the given ease.
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void PlayForward(this Tween t)
        {
            t.paused = false;
        }
    }
}

namespace UnityStandIn
{
    using DG.Tweening;

    internal static class Tweens
    {
        private static readonly List<Tween> running = new List<Tween>();

        internal static T Add<T>(T t, object target) where T : Tween
        {
            t.target = target;
            running.Add(t);
            return t;
        }

        internal static int Pause(object target)
        {
            int n = 0;
            foreach (Tween t in running)
            {
                if (ReferenceEquals(t.target, target) && !t.paused)
                {
                    t.paused = true;
                    n++;
                }
            }
            return n;
        }

        internal static int Kill(object target)
        {
            return running.RemoveAll(t => ReferenceEquals(t.target, target));
        }

        /// <summary>Advances every tween; one whose target is gone is dropped.</summary>
        internal static void Update(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.target is UnityEngine.Object o && o == null)
                {
                    running.Remove(t);
                    continue;
                }
                if (t.paused)
                {
                    continue;
                }
                if (!t.begun)
                {
                    t.begun = true;
                    if (!Engine.Run(t.Begin))
                    {
                        running.Remove(t);
                        continue;
                    }
                }
                t.elapsed += dt;
                bool finished = t.elapsed >= t.duration;
                Engine.Run(() => t.Apply(t.duration <= 0 ? 1f : Math.Min(1f, t.elapsed / t.duration)));
                if (t.onUpdate != null)
                {
                    Engine.Run(() => t.onUpdate());
                }
                if (finished)
                {
                    if (t.loops < 0 || --t.loops > 0)
                    {
                        t.elapsed = 0;
                        Engine.Run(() => t.Apply(0f));
                    }
                    else if (t.autoKill)
                    {
                        running.Remove(t);
                    }
                    else
                    {
                        t.paused = true;
                    }
                }
            }
        }
    }
}
