/*
 * Drives the weekly turn cycle of a level. It counts weeks, checks for a winner or for the end of
 * the game, advances inflation and crime, and starts each player's round with an announcement,
 * weekend cards and then board input. StartNewWeek begins each week. WeekEnded calls it directly
 * offline, or hands off to the host's network sync online. Between rounds,
 * UpdatePlayerForNextRound rolls a player's weekly events into the weekend card stack, while
 * AiUpdatePlayerForNextRound replays recorded values instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Activities;
using AI;
using DarkTonic.MasterAudio;
using Game;
using Jobs;
using Menus;
using Network;
using Players;
using Sirenix.OdinInspector;
using Types;
using Types.Comparers;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Spine.Unity;

namespace Level
{
    public class WeekManager : SerializedMonoBehaviour
    {
        /// <summary>
        /// Zero until the first StartNewWeek call, so the first week played is week 1.
        /// </summary>
        public int WeekCount { get; set; }
        [SerializeField] private NextPlayerAnnouncement _nextPlayerAnnouncement;
        public WinnerPanel WinnerPanel;
        /// <summary>
        /// One text label per digit of the week number, filled left to right by SetWeekNumberLabel.
        /// </summary>
        [SerializeField] private Text[] _numbers;
        private LevelManager _levelManager;
        private Player _winner;
        public SkeletonGraphic BellLeft;
        public SkeletonGraphic BellRight;

        public LevelManager LevelManager
        {
            get { return _levelManager; }
        }

        private void Awake()
        {
            // Expects LevelManager on the same GameObject. The other methods reach every subsystem
            // through it.
            _levelManager = GetComponent<LevelManager>();
            _nextPlayerAnnouncement.WeekManager = this;
            _winner = null;
            WeekCount = 0;
        }

        /// <summary>
        /// The game length comes from the difficulty's victory condition. A negative value disables
        /// the end-by-week-count check in StartNewWeek.
        /// </summary>
        private void Start()
        {
            UpdateInflation();
            _gameLength = _levelManager.Difficulty.GetVictoryCondition(_levelManager.Game.Difficulty).Weeks;
        }
        
        /// <summary>
        /// The order is: count the week, check for a winner from week 2 on, then end the game if
        /// the week limit has passed, and otherwise advance the week and start the current player's
        /// round. Example: with a game length of 20, week 21 shows the end screen, while week 20
        /// still plays as the last week.
        /// </summary>
        public void StartNewWeek()
        {
            WeekCount = ++WeekCount;
            
            if (_levelManager.Game.IsAiGame)
            {
                AiDirector.Instance.StartNewAiWeek();
            }
            
            SetWeekNumberLabel();

            if (WeekCount > 1)
            {
                _winner = _levelManager.CheckForWinner(_levelManager.Game.PlayerShepherd.GetPlayers());
                
            }

            // A winner takes priority over the week limit, so a game won in its final week shows
            // the victor activity and not the end screen.
            if (_winner != null)
            {
                _levelManager.WeekManager.WinnerRoundStart();
            }
            else if (_gameLength < WeekCount && _gameLength > -1)
            {
                _levelManager.EndScreenManager.Show();
            }
            else
            {
                // Week 1 skips this step because Start already set the first week's inflation.
                if (WeekCount > 1)
                {
                    InflationState.NewWeekStarted();
                    UpdateInflation();
                    _levelManager.CrimeManager.OnWeekStarted();
                }
                RoundStart(_levelManager.PlayerManager.CurrentPlayer);
            }
        }

        /// <summary>
        /// Online, every client shows the sync canvas, but only the host checks whether all players
        /// are ready and starts the next week. The host either starts it now or waits in a
        /// coroutine.
        /// </summary>
        public void WeekEnded()
        {
            if (GameManager.IsOnline)
            {
                SyncCanvas.Instance.Show();
                if (NetworkManager.Instance.IsHost)
                {
                    if (NetworkManager.Instance.Realtime.ArePlayersReadyForNextWeek())
                    {
                        // all players have sent data
                        NetworkManager.Instance.Realtime.StartNewWeekOnline();
                    }
                    else
                    {
                        StartCoroutine(NetworkManager.Instance.Realtime.WaitingForEndOfWeekSync());
                    }
                }
            }
            else
            {
                if (_levelManager.Game.IsAiGame)
                {
                    AiDirector.Instance.EndAiWeek();
                }

                _levelManager.WeekManager.StartNewWeek();
            }
        }

        /// <summary>
        /// AI games take this week's and next week's inflation from the recorded AI rounds. Online
        /// clients other than the host leave InflationState as it is.
        /// </summary>
        private void UpdateInflation()
        {
            if (_levelManager.Game.IsAiGame)
            {
                var currentRound = _levelManager.AiDirector.GetCurrentRound();
                var nextRound = _levelManager.AiDirector.GetNextRound();
                var thisWeek = currentRound.Inflation;
                var nextWeek = nextRound.Inflation;

                InflationState.Inflation = thisWeek;
                InflationState.InflationNextWeek = nextWeek;
                Debug.Log("Inflation: " + thisWeek);

            }
            else if (GameManager.IsOnline)
            {
                if (NetworkManager.Instance.IsHost)
                {
                    // calculated by host and sent via network
                    InflationState.UpdateInflation();
                }
            }
            else
            {
                InflationState.UpdateInflation();
            }
        }

        private int _gameLength;

        private void SetWeekNumberLabel()
        {
            // Example: with three labels, week 7 becomes "007" and the labels show 0, 0 and 7.
            // PadLeft never shortens the text, so week 1000 on three labels shows only "100".
            var weekString = WeekCount.ToString().PadLeft(_numbers.Length, '0');
            for (int i = 0; i < _numbers.Length; ++i)
            {
                _numbers[i].text = weekString[i].ToString();
            }
        }

        public bool HasWinner()
        {
            return _winner != null;
        }

        /// <summary>
        /// Depends on _winner set by StartNewWeek. After pushing the victor activity it continues
        /// through RoundStartContinued, which works with PlayerManager's current player.
        /// </summary>
        public void WinnerRoundStart()
        {
            if (AiRecorder.Instance.IsRecording)
            {
                AiRecorder.Instance.StartNewRound(WeekCount);
            }

            _winner.CurrentCulture = null;
            _levelManager.ActivityManager.PushVictorActivity(_winner);
            _levelManager.InputOverlord.SetGameMode(InputGameMode.POPUP);
            _levelManager.MapManager.BlurOverlay.Show(false);
            _levelManager.BuildingManager.DeHighlightBuildings();
            RoundStartContinued();
        }

        public void RoundStart(Player player)
        {
            // Input is told about the new player before the recorder opens a round and the
            // announcement appears.
            _levelManager.InputOverlord.NewPlayerStarted(player);

            if (AiRecorder.Instance.IsRecording)
            {
                AiRecorder.Instance.StartNewRound(WeekCount);
            }

            ShowNextPlayerMessage(player);
        }

        public void ShowNextPlayerMessage(Player player)
        {
            // True only in the week equal to the game length. That week also rings both bell
            // animations and plays the bell sound.
            var isLastWeek = WeekCount == _gameLength;
            _levelManager.InputOverlord.SetGameMode(InputGameMode.POPUP);
            _levelManager.MapManager.BlurOverlay.Show(false);

            _nextPlayerAnnouncement.AnimateIn(player.Order, WeekCount, player.AvatarType, isLastWeek);

            if (isLastWeek)
            {
                BellLeft.freeze = false;
                BellRight.freeze = false;
                BellLeft.AnimationState.SetAnimation(0, "Ring", false);
                BellRight.AnimationState.SetAnimation(0, "Ring", false);
                MasterAudio.PlaySound("bell1");
            }
        }

        public void RoundStartBoard()
        {
            _levelManager.MapManager.BlurOverlay.Hide();
            _levelManager.InputOverlord.SetGameMode(InputGameMode.BOARD);
            // Players that are not human start acting on their own after a 0.3 delay.
            if (!_levelManager.PlayerManager.CurrentPlayer.IsHuman)
            {
                AiDirector.Instance.PerformNextAction(0.3f);
            }
        }

        /// <summary>
        /// Players with weekend cards see the player widget and cards first, and
        /// FinishedWeekendCards later brings them to the board. Players without cards go straight
        /// to the board, and human players may see the widget tutorial.
        /// </summary>
        public void RoundStartContinued()
        {
            Player player = _levelManager.PlayerManager.CurrentPlayer;
            _levelManager.MapManager.SetAvatarFront(_levelManager.PlayerManager.CurrentPlayer.AvatarType);
            

            if (AiRecorder.Instance.IsRecording)
            {
                AiRecorder.Instance.CurrentRound.SetUnavailableJobs(_levelManager.PlayerManager.CurrentPlayer.UnavailableJobIds);
                AiRecorder.Instance.CurrentRound.SetSaleIds(_levelManager.PlayerManager.CurrentPlayer.Sales);
                AiRecorder.Instance.SetInflationForCurrentRound(InflationState.Inflation);
            }

            // The emoji canvas appears only while another player's round is active.
            if (!player.IsMe)
            {
                EmojiCanvas.Instance.Show();
            }

            if (player.WeekendStack.Count > 0)
            {
                _levelManager.PlayerManager.OpenPlayerWidget();
                _levelManager.InputOverlord.SetGameMode(InputGameMode.PLAYER_WIDGET);
                _levelManager.ActivityManager.LoadCards();
            }
            else
            {
                RoundStartBoard();

                    if (global::Tutorial.TutorialManager.ShowTutorials && player.IsHuman)
                    {
                        global::Tutorial.TutorialManager.ShowTutorial(BuildingType.PLAYER_WIDGET);
                    }
            }
        }

        // This method is also used for Ai games. The network data is filled accordingly
        public void UpdatePlayerForNextRound(Player player)
        {
            // Runs when a player's round ends, in this order: reset per-round state, reroll job
            // openings, run the weekly checks, add the bonus and random activities and the
            // investment returns, and then shuffle the weekend stack.
            Utils.Console.PC.l("Round End, playerId: " + player.Id);

            // Stress is advanced only for human players.
            if (player.IsHuman)
            {
                player.Stress.RoundEnded();
            }
            player.Clothes.RoundEnded();
            player.TimePiece.ResetTime();
            _levelManager.JobManager.SetJobOpenings(player);
            // These checks run before the shuffle below, so any cards they add are shuffled
            // together with the rest.
            _levelManager.PlayerManager.CheckForHunger(player);

            _levelManager.PlayerManager.CheckForStress(player);
            _levelManager.PlayerManager.CheckForLottery(player);
            _levelManager.PlayerManager.CheckForRent(player);
            _levelManager.PlayerManager.CheckForLoan(player);
            _levelManager.PlayerManager.CheckForClothes(player);
            _levelManager.PlayerManager.CheckForSickness(player);
            _levelManager.PlayerManager.CheckForWork(player);
            _levelManager.PlayerManager.CheckApplianceSales(player);

            _levelManager.ActivityManager.PushActivity(player, ActivityType.ApplianceBonus);
            _levelManager.ActivityManager.PushActivity(player, ActivityType.Random);
            _levelManager.InvestmentManager.GetReturnOnInvestments(player);
            _levelManager.PlayerManager.CheckForCrime(player);

            // Shuffle cards
            player.WeekendStack.Shuffle();
            
            // Kingsgard pass should always be the last card to show
            var dataCard =
                player.WeekendStack.Find(data => data.Id == ActivityManager.MuggedActivityId);
            // Moving the card from its shuffled position to the end makes it the last card shown.
            if (dataCard != null)
            {
                player.WeekendStack.Remove(dataCard);
                player.WeekendStack.Add(dataCard);
            }

            // Apartment score for this week
            int apartmentHappiness = player.CurrentApartment.Happiness;
            // The apartment's happiness is added once per week and is also recorded below as this
            // round's happiness difference.
            player.Happiness.AddScore(apartmentHappiness);
            player.CurrentCulture = null;
            player.WorkoutCount = 0;

            if (AiRecorder.Instance.IsRecording)
            {
                AiRecorder.Instance.CurrentRound.FoodCount = player.FoodStorage.GetFoodCount();
                AiRecorder.Instance.CurrentRound.HappinessDifference = apartmentHappiness;
                AiRecorder.Instance.CurrentRound.HealthDifference = player.ExtraAccumulatedHealth;
            }

            if (AiRecorder.Instance.IsRecording)
            {
                AiRecorder.Instance.EndRound();
            }

            // Cleared only after the recorder has read it for the round.
            player.ExtraAccumulatedHealth = 0;
        }

        /// <summary>
        /// Replays a recorded AI round instead of rolling events. Food, happiness and health come
        /// from the saved round, and the weekend stack is replaced with the recorded activities, so
        /// no checks or random activities run here apart from rent and investment returns.
        /// </summary>
        public void AiUpdatePlayerForNextRound(Player player)
        {
            AiRound aiRound = AiDirector.Instance.GetCurrentRound();
            // Set state from save game
            player.FoodStorage.AiUpdateFoodState(aiRound.FoodCount);
            // Apartment score for this week
            player.Happiness.AddScore(aiRound.HappinessDifference);
            player.Health.AddScore(aiRound.HealthDifference);
            
            player.Clothes.RoundEnded();
            player.TimePiece.ResetTime();

            _levelManager.PlayerManager.CheckForRent(player);
            _levelManager.InvestmentManager.GetReturnOnInvestments(player);

            player.WeekendStack = aiRound.WeekActivities;
            player.WorkoutCount = 0;
            player.CurrentCulture = null;
            player.ExtraAccumulatedHealth = 0;
            player.Stress.GotBoostBenefitThisRound = false;
        }

        /// <summary>
        /// Called once the weekend cards are done. It closes the player widget and hands control to
        /// the board, the same way rounds without cards start.
        /// </summary>
        public void FinishedWeekendCards()
        {
            _levelManager.PlayerManager.ClosePlayerWidget();
            RoundStartBoard();
        }
    }
}
