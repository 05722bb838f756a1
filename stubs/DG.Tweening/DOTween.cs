// Stand-in for DOTween (DG.Tweening.DOTween): creates tweens and advances every active one on the stand-in frame loop (EngineLoop.LateTick).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Kept as set; the stand-in's tweens are linear whatever the ease.
        public static Ease defaultEaseType;

        private static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.LateTick += Update;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ToLerp(null, getter, setter, endValue, duration, Interpolate.Lerp);
        }

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin,
            DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct
        {
            var tween = new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration);
            _tweens.Add(tween);
            return tween;
        }

        internal static Tweener ToLerp<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            return To(new LerpPlugin<T>(lerp), getter, setter, endValue, duration).SetTarget(target);
        }

        private static void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.Active)
                {
                    continue;
                }
                if (tween.Target is UnityEngine.Object target && target == null)
                {
                    tween.Active = false;
                }
                else if (tween.Playing)
                {
                    tween.Advance(Time.deltaTime);
                }
            }
            _tweens.RemoveAll(tween => !tween.Active);
        }
    }
}
