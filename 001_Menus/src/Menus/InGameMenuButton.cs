/*
 * Hover effect that lowers the button 5 units over 0.2 seconds on pointer enter and raises it back
 * on exit. The rest height is read once in Start, so layout changes after that are not followed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Menus
{
    using DG.Tweening;

    public class InGameMenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private RectTransform _rectTransform;
        private float _y;
        private Vector3 _scaleVector;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        private void Start()
        {
            _scaleVector = new Vector3(0.95f,0.95f,0.95f);
            // Captured in Start rather than Awake, so any position set during other Awake calls is
            // included.
            _y = _rectTransform.anchoredPosition.y;
        }

        public void AnimateIn()
        {
            _rectTransform.DOAnchorPosY(_y - 5f, 0.2f);
        }

        public void AnimateOut()
        {
            _rectTransform.DOAnchorPosY(_y, 0.2f);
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
