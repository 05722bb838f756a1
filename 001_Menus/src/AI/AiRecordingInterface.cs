/*
 * Developer inspector panel that switches recording on and off. Turning recording on opens a round
 * if none is open, seeding it with the player's unavailable jobs, sales and current inflation. It
 * then attaches the recorder to the event manager and applies RecordingTimeScale. Turning
 * recording off restores the earlier time scale and, with AutoSave set, writes the recording once.
 */
using Level;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace AI {
    public class AiRecordingInterface : MonoBehaviour {

        [BoxGroup("Recording")]
        [OnValueChanged("SetRecordingState")]
        public bool IsRecording;

        [BoxGroup("Recording")]
        public bool AutoSave;

        [BoxGroup("Recording")]
        [Range(1, 100)]
        public int RecordingTimeScale;

        [BoxGroup("Playback")]
        public TextAsset Recording;

        [BoxGroup("Playback")]
        [Range(1, 100)]
        public int PlaybackTimeScale;
        
        [FoldoutGroup("Developer Assets")]
        public AiRecorder Recorder;
        [FoldoutGroup("Developer Assets")]
        public AiDirector Director;

        [FoldoutGroup("Developer Assets")]
        public Sprite PlaySprite;
        [FoldoutGroup("Developer Assets")]
        public Sprite RecSprite;
        [FoldoutGroup("Developer Assets")]
        public Image StateImage;
        [FoldoutGroup("Developer Assets")]
        public bool PlayOnStart;

        private LevelManager _levelManager;

        /// <summary>
        /// _prevPlaybackTimeScale holds the time scale that was active before recording started, so
        /// stopping can restore it.
        /// </summary>
        private int _prevRecordingTimeScale = 1;
        private int _prevPlaybackTimeScale = 1;
        
        /// <summary>
        /// Set each time recording starts and cleared by an auto-save, so stopping twice without
        /// recording again saves only once.
        /// </summary>
        private bool _unSaved;

        [BoxGroup("Output")]
        [DisplayAsString]
        [HideLabel]
        public string Message = "...";

        private void Awake()
        {
            _levelManager = GetComponent<LevelManager>();
        }

        /// <summary>What the inspector's IsRecording toggle does.</summary>
        [Button]
        public void ToggleRecording()
        {
            IsRecording = !IsRecording;
            SetRecordingState();
        }

        /// <summary>
        /// Runs from the inspector's OnValueChanged hook and from ToggleRecording; it pushes the
        /// current IsRecording value to the recorder and the state icon.
        /// </summary>
        private void SetRecordingState()
        {
            Recorder.IsRecording = IsRecording;
            StateImage.sprite = IsRecording ? RecSprite : PlaySprite;

            if (IsRecording)
            {
                // The round under way is recorded from here; each action the player takes goes to the recorder
                if (Recorder.CurrentRound == null)
                {
                    Recorder.StartNewRound(_levelManager.WeekManager.WeekCount);
                    Recorder.CurrentRound.SetUnavailableJobs(_levelManager.PlayerManager.CurrentPlayer.UnavailableJobIds);
                    Recorder.CurrentRound.SetSaleIds(_levelManager.PlayerManager.CurrentPlayer.Sales);
                    Recorder.SetInflationForCurrentRound(InflationState.Inflation);
                }

                AiRecordingReceiver.Attach(_levelManager.EventManager, Recorder);
                // The current scale is read before RecordingTimeScale replaces it.
                _prevPlaybackTimeScale = (int) Time.timeScale;
                Time.timeScale = RecordingTimeScale;
                _unSaved = true;
                Message = "Recording...";
                return;
            }

            Time.timeScale = _prevPlaybackTimeScale;
            // Reports the round count; with AutoSave, the saved file path replaces this message.
            Message = "Recorded " + Recorder.Rounds.Count + " rounds";

            if (AutoSave && _unSaved)
            {
                Message = Recorder.SaveRecording();
                _unSaved = false;
            }
        }
    }
    
}
