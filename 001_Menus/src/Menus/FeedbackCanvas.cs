/*
 * Singleton feedback form that emails the player's text through SendGrid. Submitting checks a
 * cooldown and a 20-character minimum, then locks the form and starts SendEmail. SendEmail polls
 * the async send on each fixed update for up to 20 seconds. A timeout or a non-success status
 * posts an error message and unlocks the form. Success starts a 300-second cooldown, clears the
 * text, posts a confirmation and hides the form.
 */
using System.Collections;
using DG.Tweening;
using Game;
using SendGrid;
using SendGrid.Helpers.Mail;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Menus
{
    public class FeedbackCanvas : MonoBehaviour
    {
        private const float TimeoutSeconds = 20f;
        private const int MinText = 20;
        private const int SpamTimeout = 300;

        private const string key = "YOUR_SENDGRID_API_KEY";
        
        public static FeedbackCanvas Instance;
        public RectTransform Form;
        public InputField InputField;
        public Button SendButton;
        public RectTransform LoadingImage;
        public Button CloseButton;

        private float _spamTimeout;

        private void Awake()
        {
            // A second instance destroys its own GameObject and returns, so the first one stays as
            // Instance.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        void Start()
        {
            SendButton.onClick.AddListener(OnSubmitButtonClicked);
            CloseButton.onClick.AddListener(Hide);

            // Spins the loading icon 180 degrees per second without end. Loading only toggles the
            // icon's visibility, not the tween.
            LoadingImage.DORotate(new Vector3(0,0,180), 1f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).Play();

            Loading(false);
        }

        public void Show()
        {
            Form.gameObject.SetActive(true);
        }

        public void Hide()
        {
            Loading(false);
            Form.gameObject.SetActive(false);
            EventSystem.current.SetSelectedGameObject(null);
        }

        public void Loading(bool value)
        {
            // While loading, the send, close and input controls are disabled so the text cannot be
            // edited or sent again during a request.
            LoadingImage.gameObject.SetActive(value);
            
            SendButton.interactable = !value;
            CloseButton.interactable = !value;
            InputField.interactable = !value;
        }
        
        private void OnSubmitButtonClicked()
        {
            // The cooldown uses real time since startup, so changes to timeScale do not affect it.
            if (_spamTimeout > Time.realtimeSinceStartup)
            {
                MessageQueue.Instance.AddMessage("k_message_feedback_spam_wait", true);
                return;
            }
            
            if (InputField.text.Length >= MinText)
            {
                Loading(true);
                StartCoroutine(SendEmail());
            }
            else
            {
                MessageQueue.Instance.AddMessage("k_message_feedback_to_short", true);
            }
        }
        
        private IEnumerator SendEmail()
        {
            // The host comes from the SENDGRID_HOST environment variable when it is set, and from
            // a local default otherwise.
            var client = new SendGridClient(key, System.Environment.GetEnvironmentVariable("SENDGRID_HOST") ?? "http://127.0.0.1:47111");
            var from = new EmailAddress("no-reply@noreply.example", "NTTR User");
            var subject = "No Time to Relax In-Game Feedback";
            var to = new EmailAddress("feedback@studio.example", "Game Studio");
            var msg = MailHelper.CreateSingleEmail(from, to, subject, InputField.text, "");
            
            var response = client.SendEmailAsync(msg);
            var timeOut  = Time.realtimeSinceStartup + TimeoutSeconds;

            // A faulted or cancelled task never counts as completed successfully, so those cases
            // also end in the timeout branch after 20 seconds.
            while (!response.IsCompletedSuccessfully)
            {
                yield return new WaitForFixedUpdate();

                if (Time.realtimeSinceStartup > timeOut)
                {
                    MessageQueue.Instance.AddMessage("k_message_failed_to_send_feedback", false);
                    Loading(false);
                    yield break;
                }
            }

            if (!response.Result.IsSuccessStatusCode)
            {
                MessageQueue.Instance.AddMessage("k_message_failed_to_send_feedback", false);
                Loading(false);
                yield break;
            }
            
            _spamTimeout = Time.realtimeSinceStartup + SpamTimeout;
            InputField.text = "";
            MessageQueue.Instance.AddMessage("k_message_feedback_sent", false);
            Hide();
        }
    }
}
