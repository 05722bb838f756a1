// Stand-in for DOTween (DG.Tweening): Tween and Tweener, a value that runs from its start to its end over a duration on the stand-in frame loop.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        private float _elapsed;
        private bool _started;

        internal Tween(float duration)
        {
            Duration = duration;
        }

        internal float Duration { get; }
        internal object Target { get; set; }
        internal int Loops { get; set; } = 1;
        internal LoopType LoopType { get; set; }
        internal TweenCallback OnCompleteCallback { get; set; }
        internal bool Active { get; set; } = true;
        internal bool Playing { get; set; } = true;

        // Reads the start value from the target, the first time the tween runs.
        internal abstract void Startup();

        // Sets the target's value; position is 0 at the start value and 1 at the end value (beyond 1 for incremental loops).
        internal abstract void Apply(float position);

        internal void Advance(float deltaTime)
        {
            StartOnce();
            _elapsed += deltaTime;
            if (Loops >= 0 && _elapsed >= Duration * Loops)
            {
                Complete();
                return;
            }
            int loop = Duration > 0f ? (int)(_elapsed / Duration) : 0;
            float inLoop = Duration > 0f ? _elapsed / Duration - loop : 1f;
            Apply(PositionOf(loop, inLoop));
        }

        private void Complete()
        {
            StartOnce();
            Apply(PositionOf(Loops - 1, 1f));
            Active = false;
            OnCompleteCallback?.Invoke();
        }

        private void StartOnce()
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }
        }

        private float PositionOf(int loop, float inLoop)
        {
            switch (LoopType)
            {
                case LoopType.Yoyo:
                    return loop % 2 == 0 ? inLoop : 1f - inLoop;
                case LoopType.Incremental:
                    return loop + inLoop;
                default:
                    return inLoop;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(float duration) : base(duration)
        {
        }
    }
}
