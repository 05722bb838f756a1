/*
 * Lifts the button 20 units when it is selected or hovered, and returns it to its resting anchored
 * position on deselect or pointer exit, each over a 0.2 s DOTween move. Awake records the resting
 * position, and OnEnable snaps back to it so the button never reappears raised.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Buildings
{
    [RequireComponent(typeof(BuildingButton.ButtonEffects))]
    public class PayRentButton : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private RectTransform _rectTransform;
        private Vector3 _originalPosition;
        private Tweener _tweener;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _originalPosition = _rectTransform.anchoredPosition;
        }

        private void OnEnable()
        {
            _rectTransform.anchoredPosition = _originalPosition;
        }

        private void AnimateIn()
        {
            // The running tween is killed before a new one starts, so a lift and a drop never pull
            // on the position at once.
            _tweener.Kill();
            _tweener = _rectTransform.DOAnchorPos(new Vector2(_originalPosition.x, _originalPosition.y + 20f), 0.2f);
        }

        private void AnimateOut()
        {
            _tweener.Kill();
            _tweener = _rectTransform.DOAnchorPos(new Vector2(_originalPosition.x, _originalPosition.y), 0.2f);
        }

        public void OnSelect(BaseEventData eventData)
        {
            AnimateIn();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            AnimateOut();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            AnimateIn();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            AnimateOut();
        }
    }
}
