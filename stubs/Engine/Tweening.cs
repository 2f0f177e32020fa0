// Stand-in of DOTween (DG.Tweening) tweens and sequences, driven by the headless player loop; not DOTween.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InBack,
        OutBack,
        InOutBack,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public abstract class Tween
    {
        internal object id;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool alive = true;
        internal bool playing = true;
        internal bool nested;
        internal double waited;
        internal double elapsed;

        internal Tween()
        {
            DOTween.tweens.Add(this);
        }

        internal abstract double Length { get; }
        internal abstract bool TargetGone { get; }
        internal abstract void Goto(double t);
        internal virtual bool Targets(object target) => false;
        internal double Full => loops < 0 ? double.PositiveInfinity : Length * Math.Max(loops, 1);

        internal (int loop, double pos) Split(double t)
        {
            double len = Length;
            if (len <= 0)
            {
                return (0, 0);
            }
            int loop = (int)Math.Floor(t / len);
            int last = loops < 0 ? int.MaxValue : Math.Max(loops, 1) - 1;
            return loop > last ? (last, len) : (loop, Math.Max(0, t - loop * len));
        }

        internal void Finish(bool complete)
        {
            if (!alive)
            {
                return;
            }
            alive = false;
            if (complete)
            {
                if (loops >= 0)
                {
                    Goto(Full);
                }
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action startup;
        private readonly Action<float> apply;
        private bool started;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override double Length => duration;
        internal override bool TargetGone => !ReferenceEquals(target, null) && !target;
        internal override bool Targets(object t) => ReferenceEquals(target, t);

        internal override void Goto(double t)
        {
            if (!started)
            {
                started = true;
                startup();
            }
            double frac = 1;
            if (duration > 0)
            {
                (int loop, double pos) = Split(t);
                frac = pos / duration;
                if (loopType == LoopType.Yoyo && loop % 2 == 1)
                {
                    frac = 1 - frac;
                }
            }
            apply(Eases.Evaluate(ease, (float)frac));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(double at, Tween tween)> items = new List<(double, Tween)>();
        private double length;
        private int lastLoop = -1;
        private double lastPos;

        internal override double Length => length;
        internal override bool TargetGone => items.Exists(i => i.tween.TargetGone);

        public Sequence Append(Tween t)
        {
            t.nested = true;
            DOTween.tweens.Remove(t);
            items.Add((length, t));
            length += t.delay + t.Full;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i] = (items[i].at + interval, items[i].tween);
            }
            length += interval;
            return this;
        }

        /// <summary>
        /// A sequence's own ease is never used here: time maps straight onto the nested tweens,
        /// whereas DOTween applies a sequence's SetEase to its whole timeline.
        /// </summary>
        internal override void Goto(double t)
        {
            (int loop, double pos) = Split(t);
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            if (loop != lastLoop)
            {
                if (lastLoop >= 0)
                {
                    Sweep(lastPos, loopType == LoopType.Yoyo && lastLoop % 2 == 1 ? 0 : length);
                    if (loopType == LoopType.Restart)
                    {
                        Sweep(length, 0);
                    }
                }
                lastLoop = loop;
                lastPos = back ? length : 0;
            }
            double p = back ? length - pos : pos;
            Sweep(lastPos, p);
            lastPos = p;
        }

        private void Sweep(double from, double to)
        {
            for (int k = 0; k < items.Count; k++)
            {
                (double at, Tween tw) = items[to >= from ? k : items.Count - 1 - k];
                double s = at + tw.delay;
                if (Math.Min(from, to) <= s + tw.Full && s <= Math.Max(from, to))
                {
                    tw.Goto(Math.Clamp(to - s, 0, tw.Full));
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        public static int Kill(object targetOrId, bool complete = false) => Each(targetOrId, t => t.Finish(complete));
        public static int Pause(object targetOrId) => Each(targetOrId, t => t.playing = false);
        public static int Play(object targetOrId) => Each(targetOrId, t => t.playing = true);

        private static int Each(object targetOrId, Action<Tween> action)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.alive && !t.nested && (Equals(t.id, targetOrId) || t.Targets(targetOrId)))
                {
                    action(t);
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// Advances tweens only when the headless player loop calls it with the frame's delta;
        /// DOTween drives its tweens from its own per-frame update.
        /// </summary>
        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.alive || t.nested || !t.playing)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    t.alive = false;
                    continue;
                }
                double step = dt;
                if (t.waited < t.delay)
                {
                    t.waited += step;
                    if (t.waited < t.delay - 1e-6)
                    {
                        continue;
                    }
                    step = Math.Max(0, t.waited - t.delay);
                    t.waited = t.delay;
                }
                t.elapsed += step;
                if (t.elapsed >= t.Full - 1e-6)
                {
                    t.alive = false;
                    t.Goto(t.Full);
                    t.onComplete?.Invoke();
                }
                else
                {
                    t.Goto(t.elapsed);
                }
            }
            tweens.RemoveAll(t => !t.alive);
        }
    }

    internal static class Eases
    {
        internal static float Evaluate(Ease e, float t)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1;
            float u = t - 1;
            switch (e)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2;
                case Ease.InBack:
                    return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack:
                    return 1 + c3 * u * u * u + c1 * u * u;
                case Ease.InOutBack:
                    return t < 0.5f
                        ? 4 * t * t * ((c2 + 1) * 2 * t - c2) / 2
                        : ((2 * t - 2) * (2 * t - 2) * ((c2 + 1) * (2 * t - 2) + c2) + 2) / 2;
                default:
                    return 1 - u * u;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, LoopType.Restart);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            t.id = objectId;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return new Tweener(target, duration, () => start = get(), e => set(lerp(start, end, e)));
        }

        private static float F(float a, float b, float t) => a + (b - a) * t;
        private static float Snap(float v, bool snapping) => snapping ? Mathf.Round(v) : v;

        public static Tweener DOScale(this Transform target, float endValue, float duration) => DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => To(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration, F);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.position.y, y => target.position = new Vector3(target.position.x, Snap(y, snapping), target.position.z), endValue, duration, F);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition.x, x => target.localPosition = new Vector3(Snap(x, snapping), target.localPosition.y, target.localPosition.z), endValue, duration, F);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, Snap(y, snapping), target.localPosition.z), endValue, duration, F);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                (a, b, t) => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * t, a.y + Mathf.DeltaAngle(a.y, b.y) * t, a.z + Mathf.DeltaAngle(a.z, b.z) * t));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(Snap(v.x, snapping), Snap(v.y, snapping)), endValue, duration, Vector2.LerpUnclamped);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(Snap(x, snapping), target.anchoredPosition.y), endValue, duration, F);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Snap(y, snapping)), endValue, duration, F);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration, F);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) => To(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return To(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration, F);
        }
    }
}
