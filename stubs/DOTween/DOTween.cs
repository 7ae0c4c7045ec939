// Stand-in for DOTween (DG.Tweening): tweens, sequences, the settings and the shortcuts that the
// scripts call. Tweens play by themselves from the next update, read their start value when they
// start after their delay, and advance from a hidden updater object kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        InCubic,
        InOutQuad,
        InOutSine
    }

    public class Tween
    {
        public float timeScale = 1;
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal bool unscaled, complete;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal virtual bool dead => target is UnityEngine.Object o && o == null;

        /// <summary>Moves to a time counted from the tween's start, its delay included.</summary>
        internal void Goto(float time)
        {
            if (complete || time < delay) return;
            Apply(Math.Min(time - delay, duration));
            if (time - delay < duration) return;
            complete = true;
            onComplete?.Invoke();
        }

        internal virtual void Apply(float time)
        {
        }

        internal virtual void Rewind() => complete = false;
    }

    public class Tweener : Tween
    {
        internal Func<Action<float>> setup;
        Action<float> setter;

        internal override void Apply(float time)
        {
            setter ??= setup();
            float t = duration > 0 ? time / duration : 1;
            setter(ease switch
            {
                Ease.InCubic => t * t * t,
                Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
                Ease.InOutSine => (1 - (float)Math.Cos(Math.PI * t)) / 2,
                _ => 1 - (1 - t) * (1 - t)
            });
        }

        internal override void Rewind()
        {
            base.Rewind();
            setter = null;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float position, Tween tween)> children = new List<(float, Tween)>();
        float lastPosition;

        internal override bool dead => children.Exists(child => child.tween.dead);

        internal override void Apply(float time) => children.ForEach(child => child.tween.Goto(time - child.position));

        internal override void Rewind()
        {
            base.Rewind();
            children.ForEach(child => child.tween.Rewind());
        }

        public Sequence Append(Tween tween)
        {
            lastPosition = duration;
            return Insert(lastPosition, tween);
        }

        public Sequence Join(Tween tween) => Insert(lastPosition, tween);

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        Sequence Insert(float position, Tween tween)
        {
            DOTween.tweens.Remove(tween);
            children.Add((position, tween));
            duration = Math.Max(duration, position + tween.delay + tween.duration);
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static GameObject updater;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            if (updater == null)
            {
                updater = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(updater);
                updater.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween)) continue;
                if (tween.dead)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += (tween.unscaled ? unscaledDeltaTime : deltaTime) * tween.timeScale;
                while (tween.loops < 0 && tween.duration > 0 && tween.elapsed - tween.delay >= tween.duration)
                {
                    tween.Goto(tween.delay + tween.duration);
                    tween.Rewind();
                    tween.elapsed -= tween.duration;
                }
                tween.Goto(tween.elapsed);
                if (tween.complete) tweens.Remove(tween);
            }
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
    }

    public static class TweenSettingsExtensions
    {
        static T Set<T>(T t, Action<T> change) where T : Tween
        {
            change(t);
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => Set(t, tween => tween.ease = ease);
        public static T SetDelay<T>(this T t, float delay) where T : Tween => Set(t, tween => tween.delay = delay);
        /// <summary>True: the tween runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => Set(t, tween => tween.unscaled = isIndependentUpdate);
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => Set(t, tween => tween.onComplete = action);
        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween => Set(t, tween => tween.loops = loops);
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        /// <summary>The setter is made when the tween starts, after its delay, so it reads the start value then.</summary>
        static Tweener To(object target, float duration, Func<Action<float>> setup) =>
            DOTween.Add(new Tweener { target = target, duration = duration, setup = setup });

        static Tweener To(object target, float duration, Func<float> getter, Action<float> setter, float endValue) => To(target, duration, () =>
        {
            float from = getter();
            return t => setter(Mathf.Lerp(from, endValue, t));
        });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(target, duration, () => target.alpha, alpha => target.alpha = alpha, endValue);

        /// <summary>For Image and Text alike.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            To(target, duration, () => target.color.a, alpha => target.color = new Color(target.color.r, target.color.g, target.color.b, alpha), endValue);

        public static Tweener DOAnchorMax(this RectTransform target, Vector2 endValue, float duration) => To(target, duration, () =>
        {
            var from = target.anchorMax;
            return t => target.anchorMax = new Vector2(Mathf.Lerp(from.x, endValue.x, t), Mathf.Lerp(from.y, endValue.y, t));
        });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            To(target, duration, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue);

        /// <summary>Completes every running tween on the target: end value, then OnComplete.</summary>
        public static int DOComplete(this Component target)
        {
            var running = DOTween.tweens.FindAll(tween => tween.target == (object)target);
            foreach (var tween in running)
            {
                tween.Goto(float.MaxValue);
                DOTween.tweens.Remove(tween);
            }
            return running.Count;
        }
    }
}
