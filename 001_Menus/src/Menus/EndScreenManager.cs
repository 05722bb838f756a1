/*
 * Drives the end-of-game screen. Awake parks the background off-screen at y 1600 and hides it.
 * Show closes every player's widget, switches input to menu mode and starts a coroutine that
 * reveals the background and slides it to its saved position over one second. The coroutine then
 * blocks menu input and opens the score screen. SetFirstSelectableElement gives focus to whichever
 * panel is showing, and Test builds four randomized players before calling Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Educations;
using Level;
using Players;
using Types;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Menus
{
    public class EndScreenManager : MonoBehaviour
    {
        
        
        private const float AnimationTime = 1f;
        
        [SerializeField]
        private RectTransform _background;
        
        public ScoreScreen ScoreScreen;
        public WinnerPanel WinnerPanel;
        private Vector2    _backgroundStartPosition;
        public bool        IsVisible;
        
        /// <summary>
        /// Taken from the same GameObject in Awake, so a LevelManager component must sit alongside
        /// this one.
        /// </summary>
        public LevelManager LevelManager { get; private set; }

        // Use this for initialization
        public void Awake()
        {
            LevelManager             = GetComponent<LevelManager>();
            // The designed position is saved before the background is moved away, so
            // ShowBackground can slide it back there.
            _backgroundStartPosition = _background.anchoredPosition;
            _background.anchoredPosition = new Vector2(_backgroundStartPosition.x, 1600);
            _background.gameObject.SetActive(false);
        }
        
        
        public void Start()
        {
            
        }

        public void Show()
        {
            IsVisible = true;
            
            var players = LevelManager.Game.PlayerShepherd.GetPlayers();
            
            for (int i = 0; i < players.Count; i++)
            {
                var player = players[i];
                LevelManager.PlayerManager.ClosePlayerWidget(player);
            }
            
            LevelManager.InputOverlord.SetGameMode(InputGameMode.Menu);
            LevelManager.InputOverlord.AllowInputs(true);
            
            StartCoroutine(ShowBackground());
        }

        private IEnumerator ShowBackground()
        {
            _background.gameObject.SetActive(true);
            // ForcedOneShot applies during the one-second slide; it becomes NoInput once the slide
            // ends and the score screen opens.
            LevelManager.InputOverlord.SetMenuMode(InputMenuMode.ForcedOneShot);
            LevelManager.InputOverlord.SetGameMode(InputGameMode.Menu);
            _background.DOAnchorPosY(_backgroundStartPosition.y, AnimationTime);
            yield return new WaitForSeconds(AnimationTime);
            
            LevelManager.InputOverlord.SetMenuMode(InputMenuMode.NoInput);
            ScoreScreen.Show();
        }

        public void SetFirstSelectableElement()
        {
            // The score screen takes focus whenever its GameObject is active; otherwise the winner
            // panel does.
            if (ScoreScreen.ScoreScreenGameObject.activeSelf)
            {
                ScoreScreen.SetFirstSelectableElement();
            }
            else
            {
                WinnerPanel.SetFirstSelectableElement();
            }
        }

        IEnumerator Test()
        {
            yield return new WaitForSeconds(2f);
            
            LevelManager.Game.PlayerShepherd.Clear();
            
            for (int i = 0; i < 4; i++)
            {
                var newPlayer = new Player
                {
                    Id              = i.ToString(),
                    PeerId          = -1 - i,
                    Name            = "Player " + (1 + i),
                    NickName        = "Player " + (i + 1),
                    CurrentLocation = BuildingType.Mortengangen,
                    AvatarType      = (AvatarType) i,
                    IsHuman         = true
                };

                // Funds, happiness and health are each random in 0–999, because Unity's integer
                // Random.Range excludes the maximum.
                newPlayer.Wallet.AddFunds(Random.Range(0, 1000));
                newPlayer.Happiness.AddScore(Random.Range(0, 1000));
                newPlayer.Health.AddScore(Random.Range(0, 1000));

                // Adds a vocational-school degree with random progress 0–9, marked finished both
                // on the degree and in the education list.
                var degree = new Degree(LevelManager.EducationManager.GetEducationForType(EducationType.VocationalSchool))
                {
                    Progress = Random.Range(0, 10), Finished = true
                };

                newPlayer.Educations.Add(degree);
                newPlayer.Educations.SetFinished(EducationType.VocationalSchool);

                LevelManager.Game.PlayerShepherd.AddPlayer(newPlayer);
            }
            
            
            Show();
        }
    }
}
