using DG.Tweening;
using UnityEngine;

namespace Menus
{
    /// <summary>
    /// Pulses its object (e.g. "press any button") while enabled.
    /// </summary>
    public class HoverEffect : MonoBehaviour
    {
        [Range(0f, 2f)]
        public float PulseScale = 1.1f;
        [Range(0.05f, 2f)]
        public float PulseTime = 0.5f;

        private Tweener _tweener;

        private void OnEnable()
        {
            _tweener = transform.DOScale(PulseScale, PulseTime).SetLoops(-1, LoopType.Yoyo);
        }

        private void OnDisable()
        {
            if (_tweener != null && _tweener.IsActive())
            {
                _tweener.Kill();
            }

            _tweener = null;
            transform.localScale = Vector3.one;
        }
    }
}
