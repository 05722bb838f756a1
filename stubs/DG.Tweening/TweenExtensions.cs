// Stand-in for DOTween (DG.Tweening): the tween controls and settings the game chains (TweenExtensions, TweenSettingsExtensions).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Like DOTween, a null tween is ignored; the game never completes the tweens it kills (complete is always false).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.Active = false;
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.Playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.Playing = false;
            }
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.Active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.Active && t.Playing;
        }
    }

    public static class TweenSettingsExtensions
    {
        // Eases are not applied: the stand-in's tweens are linear.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        // loops -1 repeats for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.Loops = loops;
            t.LoopType = loopType;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.Target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }
    }
}
