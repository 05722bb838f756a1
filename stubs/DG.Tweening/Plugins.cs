// Stand-in for DOTween and DOTween Pro plugins (DG.Tweening.Plugins): the plugin base, the spiral plugin that DOTweenProShortcuts uses, and the linear plugin behind the shortcuts.
using System;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        // The value at position (0 = start, 1 = end, beyond 1 for incremental loops) of a tween of the given duration.
        public abstract T1 Evaluate(TPlugOptions options, T1 startValue, T2 endValue, float position, float duration);
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // Only gives the namespace that DOTweenProShortcuts imports; the game draws no paths.
    internal static class Path
    {
    }
}

namespace DG.Tweening.Plugins
{
    public struct SpiralOptions
    {
        public SpiralMode mode;
        public float speed;
        public float frequency;
        public float depth;
        public bool snapping;
    }

    // Turns round the axis given as end value, frequency times over the tween, moving away from the start at speed units a second and along the axis by depth.
    public class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions>
    {
        private static SpiralPlugin _instance;

        public static ABSTweenPlugin<Vector3, Vector3, SpiralOptions> Get()
        {
            return _instance ??= new SpiralPlugin();
        }

        public override Vector3 Evaluate(SpiralOptions options, Vector3 startValue, Vector3 endValue, float position, float duration)
        {
            Vector3 axis = endValue / endValue.magnitude;
            Vector3 side = Cross(axis, Math.Abs(axis.y) < 0.9f ? new Vector3(0, 1, 0) : new Vector3(1, 0, 0));
            side /= side.magnitude;
            Vector3 up = Cross(axis, side);
            double angle = position * options.frequency * 2 * Math.PI;
            float radius = position * duration * options.speed;
            Vector3 value = startValue + (side * (float)Math.Cos(angle) + up * (float)Math.Sin(angle)) * radius
                + axis * (options.depth * position);
            if (options.snapping)
            {
                value = new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z));
            }
            return value;
        }

        private static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

    internal struct NoOptions
    {
    }

    // The shortcuts' plugin: a linear interpolation, eases ignored.
    internal sealed class LerpPlugin<T> : ABSTweenPlugin<T, T, NoOptions>
    {
        private readonly Func<T, T, float, T> _lerp;

        public LerpPlugin(Func<T, T, float, T> lerp)
        {
            _lerp = lerp;
        }

        public override T Evaluate(NoOptions options, T startValue, T endValue, float position, float duration)
        {
            return _lerp(startValue, endValue, position);
        }
    }

    // The shortcuts' interpolations: linear and unclamped, so incremental loops carry on past the end value.
    internal static class Interpolate
    {
        public static float Lerp(float start, float end, float position) => start + (end - start) * position;

        public static Vector2 Lerp(Vector2 start, Vector2 end, float position) => start + (end - start) * position;

        public static Vector3 Lerp(Vector3 start, Vector3 end, float position) => start + (end - start) * position;

        public static Color Lerp(Color start, Color end, float position) =>
            new Color(Lerp(start.r, end.r, position), Lerp(start.g, end.g, position), Lerp(start.b, end.b, position), Lerp(start.a, end.a, position));

        // Each angle turns the shortest way (RotateMode.Fast).
        public static Vector3 LerpAngles(Vector3 start, Vector3 end, float position) =>
            start + new Vector3(ShortestTurn(start.x, end.x), ShortestTurn(start.y, end.y), ShortestTurn(start.z, end.z)) * position;

        // Writes the end text over the start text from left to right.
        public static string LerpText(string start, string end, float position)
        {
            if (position >= 1f)
            {
                return end;
            }
            int written = (int)Math.Round(Mathf.Clamp01(position) * end.Length);
            return end.Substring(0, written) + (start.Length > written ? start.Substring(written) : "");
        }

        private static float ShortestTurn(float start, float end) => ((end - start) % 360f + 540f) % 360f - 180f;
    }
}
