/*
 * Runs the in-match emoji panel: a fading background plus happy, neutral and angry buttons that
 * slide in from below, can be stepped through with next and previous input, and, when clicked,
 * make the local player say one of three localized lines and send the choice to other players.
 * Start caches each button's layout position and an off-screen position at y = -60, then hides
 * everything. Show and Hide animate between those positions with staggered delays through the
 * RunLate coroutine. The current choice lives in _currentSelectedEmoji, which SetCurrentSelected
 * keeps in step with each Emoji's On and Off state, and real-time throttles limit how often the
 * selection moves and how often messages go out.
 */
using System.Collections;
using DG.Tweening;
using Events;
using Game;
using Players;
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Network
{
    public class EmojiCanvas : MonoBehaviour
    {
        /// <summary>
        /// Singleton reference; Awake destroys any later copy, so only the first live instance
        /// stays registered.
        /// </summary>
        public static EmojiCanvas Instance;

        public Level.LevelManager LevelManager;
        public Image Background;

        public Emoji Happy;
        public Emoji Neutral;
        public Emoji Angry;

        /// <summary>
        /// Captured in Start from the scene's background colour so that Show and Hide fade to and
        /// from it.
        /// </summary>
        private float _originalBackgroundAlpha;

        private Vector2 _originalHappyButtonPos;
        private Vector2 _originalNeutralButtonPos;
        private Vector2 _originalAngryButtonPos;

        /// <summary>
        /// Off-screen slide positions: each button keeps its original x, with y fixed at -60.
        /// </summary>
        private Vector2 _animateOutHappyButtonPos;
        private Vector2 _animateOutNeutralButtonPos;
        private Vector2 _animateOutAngryButtonPos;

        private Emoji _currentSelectedEmoji;

        /// <summary>
        /// Time.realtimeSinceStartup stamps, unaffected by time scale, before which another
        /// selection move or another sent message is refused.
        /// </summary>
        private float _nextSelectTime;
        private float _nextClickTime;

        /// <summary>
        /// The local player, found in Start as the first player reporting IsMe; it stays null if
        /// none does.
        /// </summary>
        private Player _me;

        private void Awake()
        {
            // A destroyed earlier instance tests false under Unity's object bool check, so it does
            // not block this one from registering.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }
            
            Instance = this;
        }

        private void Start()
        {
            _originalBackgroundAlpha = Background.color.a;
            
            _originalHappyButtonPos = Happy.RectTransform.anchoredPosition;
            _originalNeutralButtonPos = Neutral.RectTransform.anchoredPosition;
            _originalAngryButtonPos = Angry.RectTransform.anchoredPosition;

            _animateOutHappyButtonPos = new Vector2(_originalHappyButtonPos.x, -60f);
            _animateOutNeutralButtonPos = new Vector2(_originalNeutralButtonPos.x, -60f);
            _animateOutAngryButtonPos = new Vector2(_originalAngryButtonPos.x, -60f);
            
            Background.gameObject.SetActive(false);
            Happy.gameObject.SetActive(false);
            Neutral.gameObject.SetActive(false);
            Angry.gameObject.SetActive(false);

            {
                foreach (Player player in LevelManager.Game.PlayerShepherd.GetPlayers())
                {
                    if (player.IsMe)
                    {
                        _me = player;
                        break;
                    }
                }
            }
        }

        public void Show()
        {                        
            Background.gameObject.SetActive(true);
            // Alpha is reset to 0, so each fade starts from transparent.
            Background.color = new Color(1, 1, 1, 0);
            Background.DOFade(_originalBackgroundAlpha, 0.5f);

            // The background shows in every case, but the buttons appear only in online games with
            // emojis enabled in settings.
            if (!GameManager.IsOnline || !Settings.CurrentSettings.Instance.EnabledOnlineEmojis)
            {
                return;
            }

            Happy.gameObject.SetActive(true);
            // Each button starts non-interactable at its off-screen spot and becomes clickable as
            // soon as its slide-in starts. The 0.1, 0.2 and 0.3 second delays bring them in one
            // after another, happy first.
            Happy.Button.interactable = false;
            Happy.RectTransform.anchoredPosition = _animateOutHappyButtonPos;

            StartCoroutine(RunLate(() =>
            {
                Happy.RectTransform.DOAnchorPos(_originalHappyButtonPos, 0.5f).SetEase(Ease.OutBack);
                Happy.Button.interactable = true;
            }, 0.1f));

            Neutral.gameObject.SetActive(true);
            Neutral.Button.interactable = false;
            Neutral.RectTransform.anchoredPosition = _animateOutNeutralButtonPos;

            StartCoroutine(RunLate(() =>
            {
                Neutral.RectTransform.DOAnchorPos(_originalNeutralButtonPos, 0.5f).SetEase(Ease.OutBack);
                Neutral.Button.interactable = true;
            }, 0.2f));

            Angry.gameObject.SetActive(true);
            Angry.Button.interactable = false;
            Angry.RectTransform.anchoredPosition = _animateOutAngryButtonPos;

            StartCoroutine(RunLate(() =>
            {
                Angry.RectTransform.DOAnchorPos(_originalAngryButtonPos, 0.5f).SetEase(Ease.OutBack);
                Angry.Button.interactable = true;
            }, 0.3f));
        }

        public void Hide()
        {

            // The fade starts from the stored alpha, and the background is deactivated only when
            // the one-second fade completes.
            Background.color = new Color(1, 1, 1, _originalBackgroundAlpha);
            Background.DOFade(0, 1f).OnComplete(() =>
            {
                Background.gameObject.SetActive(false);
            });

            if (!GameManager.IsOnline || !Settings.CurrentSettings.Instance.EnabledOnlineEmojis)
            {
                return;
            }

            // Clearing the selection switches the highlighted emoji Off before the buttons leave.
            SetCurrentSelected(null);
            
            Happy.Button.interactable = false;
            Neutral.Button.interactable = false;
            Angry.Button.interactable = false;
            
            // Slide-out uses reversed delays (angry 0.1, neutral 0.2, happy 0.3), so the buttons
            // leave in the opposite order from their arrival. Each one is deactivated when its own
            // tween completes.
            StartCoroutine(RunLate(() =>
            {
                Happy.RectTransform.DOAnchorPos(_animateOutHappyButtonPos, 0.5f).OnComplete(() =>
                {
                    Happy.gameObject.SetActive(false);
                }).SetEase(Ease.InBack);
            }, 0.3f));
            
            StartCoroutine(RunLate(() =>
            {
                Neutral.RectTransform.DOAnchorPos(_animateOutNeutralButtonPos, 0.5f).OnComplete(() =>
                {
                    Neutral.gameObject.SetActive(false);
                }).SetEase(Ease.InBack);
            }, 0.2f));
            
            StartCoroutine(RunLate(() =>
            {
                Angry.RectTransform.DOAnchorPos(_animateOutAngryButtonPos, 0.5f).OnComplete(() =>
                {
                    Angry.gameObject.SetActive(false);
                }).SetEase(Ease.InBack);
            }, 0.1f));
        }
        
        /// <summary>
        /// Turns the new emoji On, then the previous one Off, then stores the new one. Passing null
        /// only clears the highlight, and choosing the emoji already selected does nothing.
        /// </summary>
        public void SetCurrentSelected(Emoji emoji)
        {
            if (_currentSelectedEmoji == emoji)
            {
                return;
            }
            
            if (emoji != null)
            {
                emoji.On();
            }
            
            if (_currentSelectedEmoji)
            {
                _currentSelectedEmoji.Off();
            }
            
            _currentSelectedEmoji = emoji;
        }

        /// <summary>
        /// Cycles happy to neutral to angry and back to happy, starting at happy when nothing is
        /// selected. Moves within 0.2 real seconds of the last accepted move are ignored: with a
        /// held stick, a move at t=1.00 sets the stamp to 1.20, a move at t=1.10 is refused, and
        /// one at t=1.21 goes through.
        /// </summary>
        public void SelectNextButton()
        {
            if (_nextSelectTime > Time.realtimeSinceStartup)
            {
                return;
            }
            
            _nextSelectTime = Time.realtimeSinceStartup + 0.2f;
            
            if (!_currentSelectedEmoji)
            {
                SetCurrentSelected(Happy);
            } else if (_currentSelectedEmoji == Happy)
            {
                SetCurrentSelected(Neutral);
            } else if (_currentSelectedEmoji == Neutral)
            {
                SetCurrentSelected(Angry);
            } else if (_currentSelectedEmoji == Angry)
            {
                SetCurrentSelected(Happy);
            }
        }
        
        /// <summary>
        /// Mirror of SelectNextButton: happy goes to angry, angry to neutral, neutral to happy, and
        /// an empty selection starts at angry. It shares the same 0.2 second throttle stamp.
        /// </summary>
        public void SelectPrevButton()
        {
            if (_nextSelectTime > Time.realtimeSinceStartup)
            {
                return;
            }
            
            _nextSelectTime = Time.realtimeSinceStartup + 0.2f;

            if (!_currentSelectedEmoji)
            {
                SetCurrentSelected(Angry);
            } else if (_currentSelectedEmoji == Happy)
            {
                SetCurrentSelected(Angry);
            } else if (_currentSelectedEmoji == Neutral)
            {
                SetCurrentSelected(Happy);
            } else if (_currentSelectedEmoji == Angry)
            {
                SetCurrentSelected(Neutral);
            }
        }
        
        private delegate void Callback();
        
        /// <summary>
        /// Waits in scaled game time, unlike the real-time throttles, then runs the callback. The
        /// coroutine runs on this component, so the callback never fires if the GameObject is
        /// deactivated or destroyed first.
        /// </summary>
        private IEnumerator RunLate(Callback callback, float delay)
        {
            yield return new WaitForSeconds(delay);
            callback();
        }

        public void ClickCurrentButton()
        {
            // A click needs a selected emoji whose button is active, with emojis still enabled in
            // settings.
            if (!_currentSelectedEmoji || !_currentSelectedEmoji.gameObject.activeSelf ||
                !Settings.CurrentSettings.Instance.EnabledOnlineEmojis)
            {
                return;
            }
            
            // The button's own click feedback plays on every accepted press; only the message
            // below is rate-limited.
            _currentSelectedEmoji.Click();

            // At most one message per 3 real seconds: a click at t=10 sends and sets the next
            // allowed time to 13, so earlier clicks only play the click feedback.
            if (_nextClickTime < Time.realtimeSinceStartup)
            {
                _nextClickTime = Time.realtimeSinceStartup + 3f;
            
                if (_currentSelectedEmoji == Happy)
                {
                    OnHappyButtonClicked();
                } else if (_currentSelectedEmoji == Neutral)
                {
                    OnNeutralButtonClicked();
                } else if (_currentSelectedEmoji == Angry)
                {
                    OnAngryButtonClicked();
                }
            }
        }
        
        private void OnHappyButtonClicked()
        {
            // Random.Range with int arguments excludes the upper bound, so the sentence number is
            // 1, 2 or 3.
            int sentenceNumber = Random.Range(1, 4);
            TriggerTalk(_me, EmojiType.Happy, sentenceNumber);
            SendEmojiToOtherPlayers(EmojiType.Happy, sentenceNumber);
        }

        private void OnNeutralButtonClicked()
        {
            int sentenceNumber = Random.Range(1, 4);
            TriggerTalk(_me, EmojiType.Neutral, sentenceNumber);
            SendEmojiToOtherPlayers(EmojiType.Neutral, sentenceNumber);
        }

        private void OnAngryButtonClicked()
        {
            int sentenceNumber = Random.Range(1, 4);
            TriggerTalk(_me, EmojiType.Angry, sentenceNumber);
            SendEmojiToOtherPlayers(EmojiType.Angry, sentenceNumber);
        }

        private void SendEmojiToOtherPlayers(EmojiType emojiType, int sentenceNumber)
        {
            // The emoji is passed on as its integer enum value together with the sentence number.
            if (!LevelManager.PlayerManager.CurrentPlayer.IsMe)
            {
                EventManager.Instance.ActionReceiver.PlayerUsingEmoji((int)emojiType, sentenceNumber);
            }
        }

        /// <summary>
        /// Builds the talk-bubble term from the emoji's base key with the sentence number appended,
        /// so Happy with 2 gives k_message_player_emoji_positive2. An EmojiType outside the three
        /// cases leaves the key empty, logs an error and shows no bubble.
        /// </summary>
        public void TriggerTalk(Player player, EmojiType emojiType, int sentenceNumber)
        {
            string messageType = "";

            switch (emojiType)
            {
                case EmojiType.Happy:
                    {
                        messageType = "k_message_player_emoji_positive";
                        break;
                    }

                case EmojiType.Angry:
                    {
                        messageType = "k_message_player_emoji_negative";
                        break;
                    }

                case EmojiType.Neutral:
                    {
                        messageType = "k_message_player_emoji_neutral";
                        break;
                    }
            }

            if (messageType == "")
            {
                Debug.LogError($"Text for EmojiType {emojiType} not available!");
                return;
            }

            LevelManager.PlayerManager.TriggerPlayerTalkBubble(player, messageType + sentenceNumber);
        }
    }

}
