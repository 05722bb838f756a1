using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening {
    /// <summary>
    /// Methods that extend known Unity objects and add DOTweenPro shortcuts.
    /// </summary>
    public static class DOTweenProShortcuts {
        /// <summary>
        /// Constructs a SpiralPlugin when the class is first used; the instance is not kept, so any
        /// effect comes from its constructor.
        /// </summary>
        static DOTweenProShortcuts() {
            new Plugins.SpiralPlugin();
        }

        /// <summary>
        /// Animates localPosition with a spiral movement, using the default <see cref="SpiralMode.Expand"/> spiral mode.
        /// </summary>
        /// <param name="target">The target Transform</param>
        /// <param name="duration">The duration of the tween</param>
        /// <param name="axis"><see cref="Vector3"/> representing the direction of the spiral axis</param>
        /// <param name="mode"><see cref="SpiralMode"/> to use</param>
        /// <param name="speed">Rotation speed</param>
        /// <param name="frequency">Density: represents how many loops in the spiral</param>
        /// <param name="depth">The depth of the spiral along its axis</param>
        /// <param name="snapping">If true, snaps all values to integers.</param>
        /// <returns>The created tween</returns>
        public static Tweener DOSpiral(
            this Transform target,
            float duration,
            Vector3? axis = null,
            SpiralMode mode = SpiralMode.Expand,
            float speed = 1f,
            float frequency = 10f,
            float depth = 0f,
            bool snapping = false)
        {
            // A speed at or near zero becomes 1, so a spiral always turns; negative speeds are
            // kept.
            if (Mathf.Approximately(speed, 0f)) speed = 1f;
            // A missing or zero axis falls back to Vector3.forward, because a zero vector has no
            // direction.
            if (!axis.HasValue || axis.Value == Vector3.zero) {
                axis = Vector3.forward;
            }

            // The axis goes in as the tween's end value. SetTarget ties the tween to the
            // Transform, so DOTween calls filtered by that target reach it.
            TweenerCore<Vector3, Vector3, SpiralOptions> s = DOTween.To(Plugins.SpiralPlugin.Get(),
                    () => target.localPosition,
                    x => target.localPosition = x,
                    axis.Value,
                    duration)
                .SetTarget(target);
            // Options are set before the tween is returned, so callers always get a fully
            // configured spiral.
            s.plugOptions.mode = mode;
            s.plugOptions.speed = speed;
            s.plugOptions.frequency = frequency;
            s.plugOptions.depth = depth;
            s.plugOptions.snapping = snapping;
            return s;
        }

        /// <summary>
        /// Animates the target Rigidbody's position with a spiral movement, using the default <see cref="SpiralMode.Expand"/> spiral mode.
        /// </summary>
        /// <param name="target">The target Rigidbody</param>
        /// <param name="duration">The duration of the tween</param>
        /// <param name="axis"><see cref="Vector3"/> representing the direction of the spiral axis</param>
        /// <param name="mode"><see cref="SpiralMode"/> to use</param>
        /// <param name="speed">Rotation speed</param>
        /// <param name="frequency">Density: represents how many loops in the spiral</param>
        /// <param name="depth">The depth of the spiral along its axis</param>
        /// <param name="snapping">If true, snaps all values to integers.</param>
        /// <returns>The created tween</returns>
        public static Tweener DOSpiral(
            this Rigidbody target,
            float duration,
            Vector3? axis = null,
            SpiralMode mode = SpiralMode.Expand,
            float speed = 1f,
            float frequency = 10f,
            float depth = 0f,
            bool snapping = false)
        {
            if (Mathf.Approximately(speed, 0f)) speed = 1f;
            if (!axis.HasValue || axis.Value == Vector3.zero) {
                axis = Vector3.forward;
            }

            // Unlike the Transform version, this reads world position and writes through
            // MovePosition instead of assigning position.
            TweenerCore<Vector3, Vector3, SpiralOptions> s = DOTween.To(Plugins.SpiralPlugin.Get(),
                    () => target.position,
                    target.MovePosition,
                    axis.Value,
                    duration)
                .SetTarget(target);
            s.plugOptions.mode = mode;
            s.plugOptions.speed = speed;
            s.plugOptions.frequency = frequency;
            s.plugOptions.depth = depth;
            s.plugOptions.snapping = snapping;
            return s;
        }
    }
}
