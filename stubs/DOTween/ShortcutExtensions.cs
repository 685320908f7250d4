// Stand-in for DOTween's shortcut extension methods (DOFade, DOScale, DOAnchorPosX, DOShakeAnchorPos, DOColor, DOKill).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(target, duration, () => from = target.alpha, t => target.alpha = DOTween.Lerp(from, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = default;
            return DOTween.Add(target, duration, () => from = target.localScale, t =>
                target.localScale = new Vector3(DOTween.Lerp(from.x, endValue, t), DOTween.Lerp(from.y, endValue, t), DOTween.Lerp(from.z, endValue, t)));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return DOTween.Add(target, duration, () => from = target.anchoredPosition.x, t =>
            {
                float x = DOTween.Lerp(from, endValue, t);
                target.anchoredPosition = new Vector2(snapping ? System.MathF.Round(x) : x, target.anchoredPosition.y);
            });
        }

        // Moves the anchored position to a new random offset vibrato times a second (at most once a frame),
        // each roughly opposite the last, as far as randomness (degrees) allows; ends where it started.
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            // DOTween's DOShakeAnchorPos gives strength a default of 100 and takes a snapping flag
            // before fadeOut. A fifth positional argument therefore means snapping there but
            // fadeOut here.
            Vector2 from = default;
            Vector2 offset = default;
            float angle = 0f;
            int step = -1;
            return DOTween.Add(target, duration, () =>
            {
                from = target.anchoredPosition;
                angle = Random.Range(0f, 360f);
            }, t =>
            {
                if (t >= 1f)
                {
                    target.anchoredPosition = from;
                    return;
                }
                int current = (int)(t * duration * vibrato);
                if (current != step)
                {
                    step = current;
                    angle += 180f + Random.Range(-randomness, randomness);
                    float length = fadeOut ? strength * (1f - t) : strength;
                    float radians = angle * Mathf.Deg2Rad;
                    offset = new Vector2(System.MathF.Cos(radians) * length, System.MathF.Sin(radians) * length);
                }
                target.anchoredPosition = new Vector2(from.x + offset.x, from.y + offset.y);
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color from = default;
            return DOTween.Add(target, duration, () => from = target.color, t => target.color = new Color(
                DOTween.Lerp(from.r, endValue.r, t), DOTween.Lerp(from.g, endValue.g, t),
                DOTween.Lerp(from.b, endValue.b, t), DOTween.Lerp(from.a, endValue.a, t)));
        }

        /// <summary>
        /// DOTween's DOKill returns the number of tweens killed; this one returns nothing.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target, complete);
        }
    }
}
