// Stand-in for DOTween (DG.Tweening.Core): the getter/setter delegates and TweenerCore, a tweener whose plugin computes each frame's value.
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public TPlugOptions plugOptions;

        private readonly ABSTweenPlugin<T1, T2, TPlugOptions> _plugin;
        private readonly DOGetter<T1> _getter;
        private readonly DOSetter<T1> _setter;
        private readonly T2 _endValue;
        private T1 _startValue;

        internal TweenerCore(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            : base(duration)
        {
            _plugin = plugin;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
        }

        internal override void Startup()
        {
            _startValue = _getter();
        }

        internal override void Apply(float position)
        {
            _setter(_plugin.Evaluate(plugOptions, _startValue, _endValue, position, Duration));
        }
    }
}
