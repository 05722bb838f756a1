// Stand-in for DOTween's shortcuts (DG.Tweening.ShortcutExtensions and ShortcutExtensions46): tweens of Transform, RectTransform, SpriteRenderer, Graphic and Text values.
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.position, x => target.position = x, endValue, duration, Interpolate.Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration, Interpolate.Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.localScale, x => target.localScale = x, endValue, duration, Interpolate.Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.ToLerp(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, Interpolate.LerpAngles);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.color, x => target.color = x, endValue, duration, Interpolate.Lerp);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, Interpolate.Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 position = target.anchoredPosition;
                position.x = x;
                target.anchoredPosition = position;
            }, endValue, duration, Interpolate.Lerp);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 position = target.anchoredPosition;
                position.y = y;
                target.anchoredPosition = position;
            }, endValue, duration, Interpolate.Lerp);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, Interpolate.Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.color, x => target.color = x, endValue, duration, Interpolate.Lerp);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.ToLerp(target, () => target.color.a, a =>
            {
                Color color = target.color;
                color.a = a;
                target.color = color;
            }, endValue, duration, Interpolate.Lerp);
        }

        // Writes the end text over the start text from left to right; rich text and scrambling are not rendered.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled, ScrambleMode scrambleMode)
        {
            return DOTween.ToLerp(target, () => target.text ?? "", x => target.text = x, endValue ?? "", duration, Interpolate.LerpText);
        }
    }
}
