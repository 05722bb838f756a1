/*
 * Connects one investment button to the investments menu. Selecting it, by navigation or by
 * hovering, tells the Investments menu and the event manager's ActionReceiver which Id is chosen,
 * while a click tells only the menu.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Buildings;
using Events;
using UnityEngine;

namespace Investments
{
    public class InvestmentButton : MonoBehaviour, ISelectHandler, IPointerClickHandler, IPointerEnterHandler
    {
        public Items.InvestmentItem Investment;

        public Image Checkmark;

        [HideInInspector]
        public Button Button;

        /// <summary>
        /// Hidden from the inspector, so Id and Investments must be assigned by code before any
        /// event arrives.
        /// </summary>
        [HideInInspector]
        public int Id;

        [HideInInspector]
        public Buildings.Investments Investments;

        [HideInInspector]
        public Sprite DefaultSprite;

        [HideInInspector]
        public Sprite DefaultHightlightedSprite;

        [HideInInspector]
        public Image Image;
        
        public Buildings.BuildingButton.ButtonEffects ButtonEffects;

        /// <summary>
        /// Caches the button's own Image and Button and records their starting sprites, so other
        /// code can restore the default look later.
        /// </summary>
        private void Awake()
        {
            Image = GetComponent<Image>();
            Button = GetComponent<Button>();
            DefaultSprite = Image.sprite;
            DefaultHightlightedSprite = Button.spriteState.highlightedSprite;
        }

        public void OnSelect(BaseEventData eventData)
        {
            Investments.OnInvestmentSelect(Id);
            EventManager.Instance.ActionReceiver.PlayerSelectingInvestment(Id);
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            Investments.OnInvestmentSelect(Id);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnSelect(eventData);
        }
    }
}
