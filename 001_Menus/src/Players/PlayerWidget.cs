/*
 * Shows one player's card: a Spine avatar and four progress arcs, with health on top, wealth on
 * the left, education on the right and happiness at the bottom. Each arc is measured against the
 * level's victory condition. Awake finds the LevelManager, sets every arc to its empty angle and
 * saves the original colours. Start reads the victory condition and the emotion animation lengths.
 * Each frame, Update polls the player's stats and turns an arc only when its value has changed.
 * Update reads _player, which is set only through UpdateAvatar. The widget also runs open and
 * close size tweens, emotion animations, a talk bubble that hides itself, and a connection
 * indicator.
 */
using System;
using System.Collections;
using DG.Tweening;
using Game;
using static Game.Difficulty;
using I2.Loc;
using Level;
using Spine.Unity;
using Types;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Players
{
    public class PlayerWidget : MonoBehaviour
    {
        #region Enums

        /// <summary>
        /// Chooses which arc RotateLine moves. Update maps Top to health, Left to wealth, Right to
        /// education and Bottom to happiness.
        /// </summary>
        public enum Axis
        {
            Top,
            Left,
            Right,
            Bottom
        }

        #endregion
        #region Constants

        /// <summary>
        /// Target heights of the sizeDelta for CloseWidget and OpenWidget. The width is kept as it
        /// is.
        /// </summary>
        private const float ClosedHeight = 286f;
        private const float OpenHeight = 650f;
        /// <summary>
        /// Degrees an arc turns between empty and full. The line rotates toward smaller angles from
        /// its zero angle.
        /// </summary>
        private const float RotationMax = 80f;
        /// <summary>
        /// Z angle of each arc line at 0 percent progress. For example, top at 50 percent is 352 -
        /// 0.5 * 80 = 312 degrees.
        /// </summary>
        private const float ZeroRotationTop = 352f;
        private const float ZeroRotationLeft = 82f;
        private const float ZeroRotationRight = 262f;
        private const float ZeroRotationBottom = 172f;
        /// <summary>
        /// Nicknames longer than this are cut to their first 15 characters.
        /// </summary>
        private const int PlayerNameMaxLength = 15;

        #endregion

        public RectTransform RectTransform;
        [SerializeField] private SkeletonGraphic _playerAvatar;

        [SerializeField] private Image _circleTop;
        [SerializeField] private Image _circleLeft;
        [SerializeField] private Image _circleRight;
        [SerializeField] private Image _circleBottom;
        
        [SerializeField] private Image _circleLineTop;
        [SerializeField] private Image _circleLineLeft;
        [SerializeField] private Image _circleLineRight;
        [SerializeField] private Image _circleLineBottom;
        [SerializeField] private Color _finishedColor;

        [SerializeField] private Text _cashUiText;
        [SerializeField] private GameObject _talkBubble;
        [SerializeField] private LocalizationParamsManager _localizationParams;
        [SerializeField] private Text _playerName;

        public ParticleSystem HealthParticleSystem;
        public ParticleSystem WealthParticleSystem;
        public ParticleSystem EducationParticleSystem;
        public ParticleSystem HappinessParticleSystem;
        public Image ConnectionIndicator;

        /// <summary>
        /// Saved in Awake so the drop animation in SetPlayer can slide the avatar back to its
        /// starting spot.
        /// </summary>
        private Vector2 _avatarFirstPosition;
        private Player _player;

        /// <summary>
        /// Values seen last frame. They start at 0, so a stat that is already 0 is never redrawn;
        /// its arc is left at the empty angle set in Awake.
        /// </summary>
        private int _lastWealth;
        private int _lastCash;
        private int _lastHealth;
        private int _lastHappy;
        private int _lastEducationCount;

        /// <summary>
        /// Original colours of the circles and lines, cached so RotateLine can restore them after a
        /// finished arc drops below its target.
        /// </summary>
        private Color _circleColorTop;
        private Color _circleLineColorTop;
        private Color _circleColorLeft;
        private Color _circleLineColorLeft;
        private Color _circleColorRight;
        private Color _circleLineColorRight;
        private Color _circleColorBottom;
        private Color _circleLineColorBottom;

        private LevelManager _levelManager;
        private Condition _victoryCondition;
        
        private float _animationHappyLength;
        private float _animationSadLength;
        private float _animationAngryLength;
        private float _animationShockLength;
        
        /// <summary>
        /// The running open or close tween, kept so the next call can kill it before the two tweens
        /// fight over the height.
        /// </summary>
        private Tweener _widgetTweener;
        private Coroutine _closeTalkBubble;
        private Localize _talkBubbleText;
        
        
        private void Awake()
        {
            // Needs an object tagged "Level" that carries a LevelManager, or this line throws.
            _levelManager = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>();
            
            _circleLineTop.rectTransform.localRotation = Quaternion.Euler(0, 0, ZeroRotationTop);
            _circleLineLeft.rectTransform.localRotation = Quaternion.Euler(0, 0, ZeroRotationLeft);
            _circleLineRight.rectTransform.localRotation = Quaternion.Euler(0, 0, ZeroRotationRight);
            _circleLineBottom.rectTransform.localRotation = Quaternion.Euler(0, 0, ZeroRotationBottom);

            // Colours are captured before any recolouring, while they are still the ones set up in
            // the scene.
            _circleColorTop = _circleTop.color;
            _circleLineColorTop = _circleLineTop.color;
            _circleColorLeft = _circleLeft.color;
            _circleLineColorLeft = _circleLineLeft.color;
            _circleColorRight = _circleRight.color;
            _circleLineColorRight = _circleLineRight.color;
            _circleColorBottom = _circleBottom.color;
            _circleLineColorBottom = _circleLineBottom.color;

            HealthParticleSystem.Stop();
            WealthParticleSystem.Stop();
            EducationParticleSystem.Stop();
            HappinessParticleSystem.Stop();

            _avatarFirstPosition = _playerAvatar.rectTransform.anchoredPosition;
            ConnectionIndicator.gameObject.SetActive(GameManager.IsOnline);
        }
        
        private void Start()
        {
            // The victory condition supplies the target value for each of the four arcs.
            _victoryCondition = _levelManager.Difficulty.GetVictoryCondition(_levelManager.Game.Difficulty);
            
            // Each of these four animation names must exist in the skeleton data. The lengths are
            // later used as the delay before the queued Idle loop.
            _animationHappyLength = _playerAvatar.SkeletonData.FindAnimation("Happy").Duration;
            _animationSadLength   = _playerAvatar.SkeletonData.FindAnimation("Sad").Duration;
            _animationShockLength = _playerAvatar.SkeletonData.FindAnimation("Shock").Duration;
            _animationAngryLength = _playerAvatar.SkeletonData.FindAnimation("Angry").Duration;

            _talkBubbleText = _talkBubble.GetComponentInChildren<Localize>();

            _playerName.gameObject.SetActive(GameManager.IsOnline);
        }

        private void Update()
        {
            // In OnlineOnly menu mode, polling is skipped and the cached values stay untouched
            // until the mode changes.
            if (_levelManager.InputOverlord.GetMenuMode() == InputMenuMode.OnlineOnly)
                return;
            
            var wealth    = _player.Wealth;
            var cash      = _player.Wallet.Funds;
            var health    = _player.Health.Score;
            var happiness = _player.Happiness.Score;
            var education = _levelManager.Difficulty.GetEducationProgressForPlayer(_player, _victoryCondition.Type);

            // Redrawing only on change matters because RotateLine starts a new one-second tween on
            // every call.
            if (_lastWealth != wealth)
                RotateLine(wealth, _victoryCondition.Wealth, Axis.Left);
            
            if (_lastCash != cash)
                _cashUiText.text = "$ " + _player.Wallet.Funds;

            if (_lastHealth != health)
                RotateLine(health, _victoryCondition.Health, Axis.Top);

            if (_lastHappy != happiness)
                RotateLine(happiness, _victoryCondition.Happiness, Axis.Bottom);

            if (_lastEducationCount != education)
                RotateLine(education, _victoryCondition.Education, Axis.Right);

            _lastWealth = wealth;
            _lastCash = cash;
            _lastHealth = health;
            _lastHappy = happiness;
            _lastEducationCount = education;
        }

        public void SetPlayer(Player player, bool animate = true)
        {
            if (GameManager.IsOnline)
                ConnectionIndicator.gameObject.SetActive(!player.IsMe);
            
            if (animate)
            {
                // The avatar drops 800 units out of view over 0.5 s, swaps skin and name while
                // hidden, then slides back over 0.75 s. _player keeps pointing at the previous
                // player until the drop finishes, so Update reads the old stats in the meantime.
                _playerAvatar.rectTransform.DOAnchorPos(new Vector2(0, -800f), 0.5f).SetEase(Ease.InBack).OnComplete(()
                    =>
                {
                    UpdateAvatar(player);

                    if (GameManager.IsOnline)
                        _playerName.DOText(GetPlayerName(player.NickName), 0.75f, true, ScrambleMode.All);

                    _playerAvatar.rectTransform.DOAnchorPos(_avatarFirstPosition, 0.75f).SetEase(Ease.OutCubic);
                });

                // Returns early so the instant path below does not swap the avatar while it is
                // still visible.
                return;
            }

            UpdateAvatar(player);

            if (GameManager.IsOnline)
                _playerName.text = GetPlayerName(player.NickName);
        }

        private string GetPlayerName(string playerName)
        {
            // For example, a 20 character name keeps only its first 15 characters.
            if (playerName.Length > PlayerNameMaxLength)
                playerName = playerName.Substring(0, PlayerNameMaxLength);

            return playerName;
        }
        
        public void UpdateAvatar(Player player)
        {
            // The skin name comes from the avatar type combined with the clothes currently worn.
            var skinName = AvatarUtils.GetSpineSkinName(player.AvatarType, player.Clothes.Current);

            _player = player;
            _playerAvatar.Skeleton.SetSkin(skinName);
            // Resets the slots after the skin change so the new skin's attachments are the ones
            // shown.
            _playerAvatar.Skeleton.SetSlotsToSetupPose();
            _playerAvatar.AnimationState.SetAnimation(0, "Idle", true);
        }

        public void RotateLine(int currentValue, int victoryValue, Axis axis, bool useTweener = true)
        {
            // Progress is a fraction of the victory value, clamped to 0 to 1. For example, health
            // 30 of 60 gives 0.5, and 90 of 60 gives 1. With a victory value of 0 and a positive
            // current value, the division gives infinity, which clamps to 1.
            var percentage = Mathf.Clamp((float) currentValue / victoryValue, 0f, 1f);
            // Top is the default, and the switch overrides it only for the other three axes.
            var zeroRotation = ZeroRotationTop;
            var circleLine = _circleLineTop;
            var circle = _circleTop;
            var lineColor = _circleLineColorTop;
            var color = _circleColorTop;
            
            switch (axis)
            {
                case Axis.Left:
                    zeroRotation = ZeroRotationLeft;
                    circleLine = _circleLineLeft;
                    circle = _circleLeft;
                    lineColor = _circleLineColorLeft;
                    color = _circleColorLeft;
                    break;
                case Axis.Right:
                    zeroRotation = ZeroRotationRight;
                    circleLine = _circleLineRight;
                    circle = _circleRight;
                    lineColor = _circleLineColorRight;
                    color = _circleColorRight;
                    break;
                case Axis.Bottom:
                    zeroRotation = ZeroRotationBottom;
                    circleLine = _circleLineBottom;
                    circle = _circleBottom;
                    lineColor = _circleLineColorBottom;
                    color = _circleColorBottom;
                    break;
            }

            // For example, left at 50 percent gives 82 - 40 = 42, and at 100 percent it gives 82 -
            // 80 = 2.
            var endValue = zeroRotation - percentage * RotationMax;

            if (useTweener)
                circleLine.rectTransform.DORotate(new Vector3(0f, 0f, endValue), 1f);
            else
                circleLine.rectTransform.eulerAngles = new Vector3(0f, 0f, endValue);

            // A full arc takes the finished colour. Falling below the target restores the cached
            // colours, which undoes the highlight.
            if (percentage >= 1f)
            {
                circleLine.color = _finishedColor;
                circle.color = _finishedColor;
            }
            else
            {
                circleLine.color = lineColor;
                circle.color = color;
            }
        }

        public void OpenWidget()
        {
            // Killing the current tween lets a quick open then close, or close then open, start
            // cleanly from the present height.
            _widgetTweener.Kill();
            _widgetTweener = RectTransform.DOSizeDelta(new Vector2(RectTransform.sizeDelta.x, OpenHeight), 1f).SetEase(Ease.OutBounce);
        }

        public void CloseWidget()
        {
            _widgetTweener.Kill();
            _widgetTweener = RectTransform.DOSizeDelta(new Vector2(RectTransform.sizeDelta.x, ClosedHeight), 0.5f).SetEase(Ease.InBack);
        }
        
        public void TriggerAvatarAnimation(EmotionType emotionType)
        {
            switch (emotionType)
            {
                case EmotionType.Happy:
                    // Each emotion plays once, then Idle is queued in a loop after the emotion's
                    // length, so the avatar settles back. Any other emotion type does nothing.
                    _playerAvatar.AnimationState.SetAnimation(0, "Happy", false);
                    _playerAvatar.AnimationState.AddAnimation(0, "Idle", true, _animationHappyLength);

                    break;
                case EmotionType.Sad:
                    _playerAvatar.AnimationState.SetAnimation(0, "Sad", false);
                    _playerAvatar.AnimationState.AddAnimation(0, "Idle", true, _animationSadLength);

                    break;
                case EmotionType.Angry:
                    _playerAvatar.AnimationState.SetAnimation(0, "Angry", false);
                    _playerAvatar.AnimationState.AddAnimation(0, "Idle", true, _animationAngryLength);
                    break;
                case EmotionType.Shock:
                    _playerAvatar.AnimationState.SetAnimation(0, "Shock", false);
                    _playerAvatar.AnimationState.AddAnimation(0, "Idle", true, _animationShockLength);

                    break;
            }
        }

        public void ShowTalkBubble(string term)
        {
            // Stopping the pending close gives a new bubble the full 3.5 seconds instead of hiding
            // it early.
            if (_closeTalkBubble != null)
                StopCoroutine(_closeTalkBubble);

            _talkBubble.SetActive(true);
            _talkBubbleText.Term = term;
            _closeTalkBubble = StartCoroutine(CloseBubbleDuration());
        }

        public void ShowTalkBubble(string term, string param)
        {
            // The CASH parameter is set before the term, so text that uses it shows "$" followed
            // by the amount.
            _localizationParams.SetParameterValue("CASH", "$" + param, true);
            ShowTalkBubble(term);
        }

        private IEnumerator CloseBubbleDuration()
        {
            yield return new WaitForSeconds(3.5f);

            _talkBubble.SetActive(false);
        }

        public void CloseTalkBubble()
        {
            // Hides the bubble at once and cancels the timed close, so that close cannot fire
            // later on a bubble shown afterwards.
            if (_closeTalkBubble != null)
                StopCoroutine(_closeTalkBubble);

            _talkBubble.SetActive(false);
        }

        public void ConnectionGood()
        {
            // Flashes white, then fades to green over 0.5 s. ConnectionBad switches straight to
            // red with no tween.
            ConnectionIndicator.color = Color.white;
            ConnectionIndicator.DOColor(Color.green, 0.5f);
        }

        public void ConnectionBad()
        {
            ConnectionIndicator.color = Color.red;
        }
    }
}
