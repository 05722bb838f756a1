/*
 * Gives a UI element scale feedback with DOTween. Hover grows it to HoverScale, exit and
 * pointer-up return it to 1, and pointer-down squeezes it to ClickScale. A selection that does not
 * follow a pointer enter starts an endless pulse kept in _tweener. While that pulse is active,
 * hover enter and exit leave the scale alone, and deselect kills the pulse and returns the scale
 * to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

namespace Menus
{
    public class ButtonScaleEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, ISelectHandler, IDeselectHandler, IPointerUpHandler
    {
        [Range(0.05f, 2f)]
        public float HoverTime = 0.2f;
        [Range(0f, 2f)]
        public float HoverScale = 1.2f;

        [Range(0.05f, 2f)]
        public float ClickTime = 0.05f;
        [Range(0f, 2f)]
        public float ClickScale = 0.95f;

        private RectTransform _rectTransform;
        private Tweener       _tweener;

        /// <summary>
        /// Set by pointer enter and consumed by the next OnSelect, so a selection that follows
        /// hovering skips the looping pulse.
        /// </summary>
        private bool _pointerEntered;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        private void OnEnable()
        {
            // Resets the scale on each enable so that a scale left over from before the element
            // was disabled does not carry over.
            _rectTransform.localScale = Vector3.one;        
        }

        private void Enter()
        {
            if (_tweener == null || !_tweener.IsActive())
            {
                _rectTransform.DOScale(HoverScale, HoverTime);
            }
        }

        private void Exit()
        {
            if (_tweener == null || !_tweener.IsActive())
            {
                _rectTransform.DOScale(Vector3.one, HoverTime);           
            }
        }

        private void Click()
        {
            _rectTransform.DOScale(ClickScale, ClickTime);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _pointerEntered = true;
            Enter();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Exit();
        }

        public void OnSelect(BaseEventData eventData)
        {
            if (_pointerEntered)
            {
                _pointerEntered = false;
                return;
            }
            
            if (_tweener == null || !_tweener.IsActive())
            {
                // A loop count of -1 repeats forever, and Yoyo alternates between HoverScale and
                // the scale the tween started from.
                _tweener = _rectTransform.DOScale(HoverScale, HoverTime).SetLoops(-1, LoopType.Yoyo);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            if (_tweener != null && _tweener.IsActive())
            {
                _tweener.Kill();
                _tweener = null;
            }
            
            _rectTransform.DOScale(Vector3.one, HoverTime);              
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Click();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Exit();
        }
    }
}
