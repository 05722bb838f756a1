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

        private int _prevRecordingTimeScale = 1;
        private int _prevPlaybackTimeScale = 1;
        
        private bool _unSaved;

        [BoxGroup("Output")]
        [DisplayAsString]
        [HideLabel]
        public string Message = "...";
    }
    
}
