// Stand-in for UnityEngine.UI's Slider and Scrollbar: a value in Unity's default range 0..1 that fires onValueChanged
// when it changes (a Scrollbar is a Slider here: the game only listens to its value).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float _value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float value
        {
            get => _value;
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (_value == clamped)
                {
                    return;
                }
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public class SliderEvent : UnityEvent<float>
        {
        }
    }

    public class Scrollbar : Slider
    {
    }
}
