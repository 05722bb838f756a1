/*
 * Base class for menu screens that move their content and header panels in and out with DOTween
 * and hand over to another IGameMenu when the outgoing tween ends. Going forward, AnimateOut
 * slides the content to _contentOutPos. Its completion then activates the new menu and calls
 * AnimateIn, which grows the content from zero scale. Going back, AnimateOutBack shrinks the
 * content to zero and then calls AnimateInBack on the previous menu, which slides its content back
 * to _contentInPos. During a transition the outgoing menu's buttons are disabled, the shared
 * MenuController guard is shown and IsAnimating is true. The incoming menu's completion callback
 * clears all three. Menu must be assigned before any of these calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Buildings;

namespace Menus
{
    using DG.Tweening;

    public abstract class GameMenu : MonoBehaviour, IGameMenu
    {
        /// <summary>
        /// Duration in seconds of every tween in this class, so the content and header tweens of
        /// one transition finish together.
        /// </summary>
        private const float AnimationTime = 0.5f;
        /// <summary>
        /// Target for the content panel when leaving forward; it is protected and writable, so a
        /// subclass may change it.
        /// </summary>
        protected Vector2 _contentOutPos = new Vector2(0f, -1300f);

        [SerializeField] protected Button[] _menuButtons;
        /// <summary>
        /// Paired by index with _menuButtons, so it must hold at least as many entries;
        /// SetButtonsStates reads both arrays with the same index.
        /// </summary>
        [SerializeField] protected Buildings.BuildingButton.ButtonEffects[] _buttonEffects;

        [SerializeField] protected GameObject _content;
        [SerializeField] protected GameObject _header;
        [SerializeField] protected RectTransform _contentRect;
        [SerializeField] protected RectTransform _headerRect;

        [SerializeField] protected GameObject _firstSelectedItem;


        /// <summary>
        /// Subclasses fill these positions in their Start; until then they are zero vectors.
        /// </summary>
        protected Vector2 _contentInPos;
        protected Vector2 _logoOutPos;
        protected Vector2 _logoInPos;

        public MenuController Menu { protected get; set; }

        /// <summary>
        /// Animate old window and spawn new one
        /// </summary>
        /// <param name="newMenu">Menu to open</param>
        public void AnimateOut(IGameMenu newMenu)
        {
            ButtonGuardingOn();

            // Only the content tween carries the callback. The header tween has the same duration
            // and ease, so the handoff happens once both have ended.
            _contentRect.DOAnchorPos(_contentOutPos, AnimationTime).OnComplete(() => OnAnimateOutFinished(newMenu)).SetEase(Ease.InOutBack);
            _headerRect.DOAnchorPos(_logoOutPos, AnimationTime).SetEase(Ease.InOutBack);
            
        }

        /// <summary>
        /// Animate the new one to pop in
        /// </summary>
        public void AnimateIn()
        {
            SetMenuActive(true);
            // Resets to a hidden start state, so the pop-in grows from nothing and the header
            // drops in from its out position.
            _contentRect.localScale = Vector3.zero;
            _headerRect.anchoredPosition = _logoOutPos;

            // The incoming menu lifts the guard when its own tween ends, so input stays blocked
            // across both halves of the transition.
            _contentRect.DOScale(Vector3.one, AnimationTime).OnComplete(() => { ButtonGuardingOff(); AnimationFinished(); }).SetEase(Ease.InExpo);
            _headerRect.DOAnchorPos(_logoInPos, AnimationTime).SetEase(Ease.InOutBack);

        }

        /// <summary>
        /// Animate the old one to pop in
        /// </summary>
        public virtual void AnimateInBack()
        {
            SetMenuActive(true);

            _contentRect.DOAnchorPos(_contentInPos, AnimationTime).OnComplete(() => { ButtonGuardingOff(); AnimationFinished(); }).SetEase(Ease.InOutBack);
            _headerRect.DOAnchorPos(_logoInPos, AnimationTime).SetEase(Ease.InOutBack);
        }

        /// <summary>
        /// Animate out to return to the previous menu
        /// </summary>
        /// <param name="prevMenu">Menu to return to</param>
        public void AnimateOutBack(IGameMenu prevMenu)
        {
            ButtonGuardingOn();

            _contentRect.DOScale(Vector3.zero, AnimationTime).OnComplete(() => OnAnimateOutBackFinished(prevMenu)).SetEase(Ease.OutExpo);
            _headerRect.DOAnchorPos(_logoOutPos, AnimationTime).SetEase(Ease.InOutBack);
        }

        public virtual void OnBackButtonClicked()
        {
            Menu.GoBackInMenu();
        }

        /// <summary>
        /// Disabling also resets each paired effect's text colour, so no hover tint remains on
        /// locked buttons; enabling leaves colours untouched.
        /// </summary>
        private void SetButtonsStates(bool interactable)
        {
            for (int i = 0; i < _menuButtons.Length; i++)
            {
                _menuButtons[i].interactable = interactable;

                if (!interactable)
                {
                    _buttonEffects[i].ResetTextColor();
                }
            }
        }

        /// <summary>
        /// Set this menu active
        /// </summary>
        /// <param name="isActive">True:Activate, False:Deactivate</param>
        public void SetMenuActive(bool isActive)
        {
            _content.SetActive(isActive);
            _header.SetActive(isActive);
        }

        protected abstract void AnimationFinished();

        private void OnAnimateOutBackFinished(IGameMenu prevMenu)
        {
            // With no previous menu nothing will animate in to lift the guard, so it is lifted
            // here instead.
            if (prevMenu != null)
            {
                prevMenu.SetMenuActive(true);
                prevMenu.AnimateInBack();
            }
            else
            {
                ButtonGuardingOff();
            }

            // Runs after the other menu has been started, so this menu hides only once its
            // replacement is active.
            SetMenuActive(false);
        }


        private void OnAnimateOutFinished(IGameMenu newMenu)
        {
            if (newMenu != null)
            {
                newMenu.SetMenuActive(true);
                newMenu.AnimateIn();
            }
            else
            {
                ButtonGuardingOff();
            }

            SetMenuActive(false);
        }


        private void ButtonGuardingOn()
        {
            SetButtonsStates(false);
            Menu.ShowAnimationGuard(true);
            Menu.IsAnimating = true;
            // Clearing the selection stops gamepad navigation during the tween;
            // MenuController.Update does not reselect while IsAnimating is true.
            EventSystem.current.SetSelectedGameObject(null);
        }

        private void ButtonGuardingOff()
        {
            SetButtonsStates(true);
            Menu.ShowAnimationGuard(false);
            Menu.IsAnimating = false;
            SetFirstSelectedItem();
        }


        /// <summary>
        /// Select the first selected object in our menu
        /// </summary>
        public void SetFirstSelectedItem()
        {
            EventSystem.current.SetSelectedGameObject(_firstSelectedItem);
        }
    }
}
