/*
 * Replays recorded CPU games one after another and logs whether each finished or hung. The
 * component survives scene loads. Each LoadNextRecording call resets the players to one CPU
 * player, parses the next recording into GameManager.AiGame and loads the game scene.
 * OnSceneLoaded then speeds up time and hides the loading screen, and Update moves on when the end
 * screen appears or no AI action has happened for 300 seconds of game time. After the last
 * recording, the log is written to a file and the menu scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AI;
using Game;
using Players;
using Sirenix.OdinInspector;
using Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace Debugs
{
    public class AiTester : MonoBehaviour
    {
        [Range(1, 100)]
        public int Speed = 100;

        public GameManager GameManager;
        public List<TextAsset> Recordings;

        /// <summary>
        /// Counts up across calls and is never reset, so a later start continues from this position
        /// in Recordings.
        /// </summary>
        private int _nextRecordingIndex;
        private bool _isDelaying;
        private Player _player;
        private TextAsset _currentRecording;
        private static string Path => Application.persistentDataPath + "/Recording-Log.txt";
        /// <summary>
        /// Gathers one line per recording over the whole run and is written out only once all
        /// recordings are done.
        /// </summary>
        private List<string> _log = new List<string>();

        private void Awake()
        {
            Debug.Log("Awake: " + name);
            // Keeps the tester alive across the scene loads it triggers, so its state and
            // sceneLoaded handler carry from one recording to the next.
            DontDestroyOnLoad(this);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void Start()
        {
            Debug.Log("Start: " + name);
            GameManager.IsAiGame = true;
        }

        [Button(ButtonSizes.Medium)]
        public void StartPlaybacks()
        {
            LoadNextRecording();
        }

        [Button("Load & Play All Playbacks", ButtonSizes.Medium)]
        public void StartAllPlaybacks()
        {
            // Loading in this order means every short recording plays before the medium, long and
            // marathon ones.
            var recordingsShort = Resources.LoadAll<TextAsset>("CPU Brains/Short");
            var recordingsMedium = Resources.LoadAll<TextAsset>("CPU Brains/Medium");
            var recordingsLong = Resources.LoadAll<TextAsset>("CPU Brains/Long");
            var recordingsMarathon = Resources.LoadAll<TextAsset>("CPU Brains/Marathon");

            if (recordingsShort == null) recordingsShort = new TextAsset[0];
            if (recordingsMedium == null) recordingsMedium = new TextAsset[0];
            if (recordingsLong == null) recordingsLong = new TextAsset[0];
            if (recordingsMarathon == null) recordingsMarathon = new TextAsset[0];

            Recordings = new List<TextAsset>();
            Recordings.AddRange(recordingsShort);
            Recordings.AddRange(recordingsMedium);
            Recordings.AddRange(recordingsLong);
            Recordings.AddRange(recordingsMarathon);

            LoadNextRecording();
        }

        private void LoadNextRecording()
        {
            if (_nextRecordingIndex == Recordings.Count)
            {
                Debug.Log("All Recordings Finished!");
                // WriteAllLines replaces any existing file at Path.
                File.WriteAllLines(Path, _log);

                SceneManager.LoadScene("Menu");
                return;
            }

            // Each run starts with a single CPU player holding 200 funds.
            GameManager.PlayerShepherd.Clear();
            _player = new Player
            {
                Id = "1", PeerId = 1325, Name = "CPU Player", NickName = "Player " + 1, CurrentLocation = BuildingType.Wardrobe,
                AvatarType = AvatarType.Sir, IsHuman = false, Order = 0, IsMe = false
            };
            _player.Wallet.AddFunds(200);

            GameManager.PlayerShepherd.AddPlayer(_player);
            _currentRecording = Recordings[_nextRecordingIndex];
            _nextRecordingIndex++;

            // The asset text is not parsed directly; it first goes through this call, and the
            // returned string is what JsonUtility reads.
            var decoded = Utils.Wolfenstein3D.Blazkowicz(_currentRecording.text);

            GameManager.AiGame = JsonUtility.FromJson<AiGame>(decoded);
            // Difficulty comes from casting the recording's GameLength number straight to
            // DifficultyType.
            GameManager.Difficulty = (DifficultyType) GameManager.AiGame.GameLength;
            GameManager.IsAiGame = true;

            Debug.Log("Starting to play: " + _currentRecording.name);
            SceneManager.LoadScene("Main - 2D");
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            Debug.Log("On Scene Loaded: " + name);

            if (GameManager.LevelManager != null)
            {
                Time.timeScale = Speed;
                StartCoroutine(HideComic());
            }
        }

        private void Update()
        {
            if (GameManager.LevelManager == null) return;

            // The Level's CheatManager sets its own speed when it starts
            Time.timeScale = Speed;

            // Time.time advances with Time.timeScale, so at Speed 100 the 300-second limit passes
            // after roughly three real seconds without an AI action.
            if (Time.time - GameManager.LevelManager.AiDirector.LastActionTime > 300)
            {
                _log.Add(_currentRecording.name + " Failed! Hung in week: " + GameManager.LevelManager.WeekManager.WeekCount);
                LoadNextRecording();
                return;
            }

            // _isDelaying stops the end screen from scheduling another load on every frame of the
            // wait. WaitForSeconds uses scaled time, so the 15-second delay lasts about 0.15 real
            // seconds at Speed 100.
            if (GameManager.LevelManager.EndScreenManager.IsVisible && !_isDelaying)
            {
                _log.Add(_currentRecording.name + " Finished!");
                _isDelaying = true;
                StartCoroutine(LoadNextRecordingWithDelay(15));
            }
        }

        private IEnumerator HideComic()
        {
            // Nobody is at the keys to pass the comic, once the level has started
            yield return new WaitForEndOfFrame();
            GameManager.LevelManager.LoadingScreenHider.Hide();
        }

        private IEnumerator LoadNextRecordingWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            LoadNextRecording();

            // Cleared only after the next recording has been set up, so the end-screen check
            // cannot schedule a second load during the wait.
            _isDelaying = false;
        }
    }
}
