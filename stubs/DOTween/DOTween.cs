// Stand-in for DOTween's DG.Tweening core (tweens advanced by the engine stand-in's frame loop).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five of DOTween's eases exist here; DOTween's Ease enum has many more, such as InSine,
    /// OutBounce and Flash, which code built on this stub cannot name.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad,
        InBack,
        OutBack
    }

    /// <summary>
    /// Only an ease and a completion callback can be set here, as instance methods. DOTween also
    /// offers delays, loops, ids and other settings, as extension methods on its tweens.
    /// </summary>
    public class Tweener
    {
        internal readonly object target;
        internal readonly float duration;
        // begin captures the start value; apply sets the value for an eased progress (1 is the end value).
        internal readonly System.Action begin;
        internal readonly System.Action<float> apply;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal float elapsed;
        internal bool started;

        internal Tweener(object target, float duration, System.Action begin, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();
        private static bool hooked;

        // Stops the tweens of target; with complete, each jumps to its end value and runs its OnComplete.
        public static void Kill(object target, bool complete = false)
        {
            // DOTween's Kill returns how many tweens it killed; this one returns nothing.
            foreach (var tween in tweens.ToArray())
            {
                if (tween.target != target)
                {
                    continue;
                }
                if (complete)
                {
                    Finish(tween);
                }
                else
                {
                    tweens.Remove(tween);
                }
            }
        }

        internal static Tweener Add(object target, float duration, System.Action begin, System.Action<float> apply)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.AfterUpdate += Update;
                Engine.Resetting += Reset;
            }
            var tween = new Tweener(target, duration, begin, apply);
            tweens.Add(tween);
            return tween;
        }

        internal static float Lerp(float from, float to, float t)
        {
            // Exact at both ends, and unclamped so that Back eases overshoot.
            return from * (1f - t) + to * t;
        }

        private static void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                // Skips tweens killed by an earlier tween's OnComplete in this frame.
                if (!tweens.Contains(tween) || Dropped(tween))
                {
                    continue;
                }
                if (!tween.started)
                {
                    tween.started = true;
                    tween.begin();
                }
                tween.elapsed += Time.deltaTime;
                float t = tween.duration > 0f ? tween.elapsed / tween.duration : 1f;
                // The small margin absorbs the float sum of frame steps (30 steps of 1/30 s make 1 s).
                if (t < 0.9999f)
                {
                    tween.apply(Evaluate(tween.ease, t));
                }
                else
                {
                    Finish(tween);
                }
            }
        }

        // A tween whose target was destroyed is dropped silently.
        private static bool Dropped(Tweener tween)
        {
            if (tween.target is Object obj && obj == null)
            {
                tweens.Remove(tween);
                return true;
            }
            return false;
        }

        private static void Finish(Tweener tween)
        {
            if (Dropped(tween))
            {
                return;
            }
            tweens.Remove(tween);
            if (!tween.started)
            {
                tween.begin();
            }
            tween.apply(1f);
            try
            {
                tween.onComplete?.Invoke();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Reset()
        {
            tweens.Clear();
            hooked = false;
            Engine.AfterUpdate -= Update;
            Engine.Resetting -= Reset;
        }

        private static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
