/*
 * Runs the avatar pick for each player in turn. Each of four buttons assigns its avatar to the
 * current player, disables itself, shows that player's label and advances to the next player. When
 * every player in PlayerShepherd has chosen, the counter wraps to zero, the menu switches to
 * difficulty selection and the Spine preview slides away. Hover and selection, via
 * AvatarButtonOnSelect, swap the preview skin through ChangeAvatarSkin. The preview slides in once
 * the menu's entry animation finishes, and both back and re-entry call Reload to re-enable the
 * buttons.
 */
using DG.Tweening;
using I2.Loc;
using Players;
using Spine.Unity;
using Types;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Menus
{
    public class AvatarSelection : GameMenu
    {
        /// <summary>
        /// A button's index is also its AvatarType value, so the first four _menuButtons must be in
        /// the same order as the enum's first four members.
        /// </summary>
        private const int AvatarCount = 4;

        [SerializeField]
        private SkeletonGraphic _skeletonGraphic;
        [SerializeField]
        private Localize _playerName;
        [SerializeField]
        private Localize[] _labels;
        [SerializeField]
        private string _buttonPlayerLabel;
        [SerializeField]
        private Color _selectedColor;

        private readonly Vector2     _avatarAnimationOffset = new Vector2(1000f, 0f);
        private          RectTransform _avatarRectTransform;
        private          int           _currentPlayer;

        protected void Start()
        {
            // Replaces any serialized array. The loop below fills it with each button's child
            // Localize so that Reload can clear those terms.
            _labels = new Localize[AvatarCount];
            
            for (var i = 0; i < AvatarCount; i++)
            {
                // Copying the loop variable gives each listener its own index; for example, the
                // third button's listener calls OnAvatarButtonClicked(2). A C# for loop shares one
                // variable, so capturing i would pass 4 to every listener.
                var index = i;

                _menuButtons[i].onClick.AddListener(() => OnAvatarButtonClicked(index));
            }

            _buttonPlayerLabel = LocalizationManager.GetTranslation("k_menu_player");
            UpdateHeader();
            
                        
            for (var i = 0; i < AvatarCount; i++)
            {
                _labels[i] = _menuButtons[i].GetComponentInChildren<Localize>();
            }
            
            // These are the rest and off-screen positions used by the base GameMenu animations.
            // The header's out position is at y = header height + 25, so a header 150 high gives
            // 175.
            _contentInPos = new Vector2(0f, _contentRect.anchoredPosition.y);
            _logoOutPos   = new Vector2(0f, _headerRect.sizeDelta.y + 25);
            _logoInPos    = new Vector2(0f, _headerRect.anchoredPosition.y);     
            
            // Queues a looping Idle animation on track 0 with no delay. The preview then stays
            // hidden until AnimateAvatarIn shows it.
            _skeletonGraphic.AnimationState.AddAnimation(0, "Idle", true, 0f);

            _skeletonGraphic.transform.localScale = Vector3.one; 
            _skeletonGraphic.gameObject.SetActive(false);            
            _avatarRectTransform = _skeletonGraphic.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Looks up the avatar's Highlight clothing skin, then resets the slots to the setup pose
        /// so the new skin's attachments are applied.
        /// </summary>
        public void ChangeAvatarSkin(AvatarType avatarType)
        {
            var skinString = AvatarUtils.GetSpineSkinName(avatarType, ClothesType.Highlight);
            _skeletonGraphic.Skeleton.SetSkin(skinString);
            _skeletonGraphic.Skeleton.SetSlotsToSetupPose();
        }

        private void UpdateHeader()
        {
            // Sets the localization term first, then appends the 1-based player number; when
            // _currentPlayer is 1, " 2" is appended.
            _playerName.GetComponent<Localize>().Term = "k_menu_player";

            var playerNameText = _playerName.GetComponent<Text>();
            playerNameText.text += " " + (_currentPlayer + 1);
        }
        
        private void AssignAvatar(AvatarType avatar)
        {
            var players = Menu.Game.PlayerShepherd.GetPlayers();
            
            // Picks are assigned by _currentPlayer, so players choose in the order of the
            // PlayerShepherd list.
            players[_currentPlayer].AvatarType = avatar;
            
            _currentPlayer++;

            // With three players, picks at indices 0, 1 and 2 bring the counter to 3, which ends
            // the round: the counter resets and the menu moves on.
            if (_currentPlayer == players.Count)
            {                
                _currentPlayer = 0;
                Menu.SwitchMenu(GameMenuType.DifficultySelection);
                
                                
                AnimateAvatarOut();
            }
            else
            {
                UpdateHeader();
            }
        }

        private void OnAvatarButtonClicked(int index)
        {
            // Builds the same text as the header before AssignAvatar advances the counter, so the
            // button shows the number of the player who picked it.
            var buttonText = LocalizationManager.GetTranslation("k_menu_player");

            buttonText += " " + (_currentPlayer + 1);

            // Disabling the button blocks a second pick of this avatar and also stops hover
            // previews of it through AvatarButtonOnSelect.
            _menuButtons[index].interactable = false;
            _menuButtons[index].GetComponent<Buildings.BuildingButton.ButtonEffects>().ResetTextColor();

            var text = _menuButtons[index].GetComponentInChildren<Text>();
            text.text = buttonText;
            text.color = Color.white;
            _menuButtons[index].GetComponent<Image>().color = _selectedColor;

            AssignAvatar((AvatarType)index);
        }
        
        /// <summary>
        /// Moves the preview by the 1000-unit x offset over half a second. It then hides the
        /// preview and restores the saved position, so the next slide-in starts from the same
        /// place.
        /// </summary>
        private void AnimateAvatarOut()
        {
            Vector2 firstPos = _avatarRectTransform.localPosition;
            var tween    = _avatarRectTransform.DOAnchorPos(firstPos + _avatarAnimationOffset, 0.5f).SetEase(Ease.InQuint);

            tween.OnComplete(() =>
            {
                _avatarRectTransform.gameObject.SetActive(false);
                _avatarRectTransform.anchoredPosition = firstPos;
            });
        }

        private void AnimateAvatarIn()
        {
            // Keeps the current position as the target, jumps the preview 1000 units along x,
            // shows it and eases it back.
            Vector2 targetPos = _avatarRectTransform.localPosition;

            _avatarRectTransform.localPosition = targetPos + _avatarAnimationOffset;
            _avatarRectTransform.gameObject.SetActive(true);
            _avatarRectTransform.DOAnchorPos(targetPos, 0.5f).SetEase(Ease.OutQuint);
        }

        public override void OnBackButtonClicked()
        {
            // Resetting the counter means returning to this menu restarts the picks with the first
            // player.
            _currentPlayer = 0;
            
            Reload();
            AnimateAvatarOut();
            
            base.OnBackButtonClicked();
        }

        public override void AnimateInBack()
        {
            base.AnimateInBack();

            Reload();
        }

        /// <summary>
        /// The base menu calls this when its entry animation ends; here it brings the avatar
        /// preview in.
        /// </summary>
        protected override void AnimationFinished()
        {
            AnimateAvatarIn();
        }

        /// <summary>
        /// The 'new' modifier hides the base Reload. This version refreshes the header, re-enables
        /// every button with a white background and clears the terms of the labels collected in
        /// Start.
        /// </summary>
        private new void Reload()
        {
            UpdateHeader();
            
            for (int i = 0; i < _menuButtons.Length; i++)
            {
                _menuButtons[i].interactable = true;
                _menuButtons[i].GetComponent<Image>().color = Color.white;
            }

            for(int i = 0; i < _labels.Length; i++)
            {
                _labels[i].Term = "";
            }            
        }
    }
}
