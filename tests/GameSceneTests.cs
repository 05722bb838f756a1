using System.Collections.Generic;
using System.IO;
using System.Linq;
using Level;
using Players;
using Types;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The "Main - 2D" scene as the start builds it, played through the console.</summary>
    public class GameSceneTests
    {
        private readonly List<string> _log = new List<string>();
        private LevelManager _level;

        private Player Current => _level.PlayerManager.CurrentPlayer;

        private string Analytics => File.ReadAllText(Path.Combine(Application.persistentDataPath, "analytics.log"));

        private void Load(int humans, bool cpu = false, bool tutorials = false) =>
            _level = Session.StartGame(humans, cpu, tutorials, _log.Add);

        /// <summary>Passes the comic and the week's announcement.</summary>
        private void Begin(int humans, bool cpu = false)
        {
            Load(humans, cpu);
            Session.Do("press Choose", "wait 2");
        }

        /// <summary>Clicks a building's square and waits for the walk.</summary>
        private string Walk(string square) => Session.Do("click " + square, "wait 2");

        private IEnumerable<string> Exceptions => _log.Where(line => line.StartsWith("Exception"));

        [Fact]
        public void ComicPassesOnAnyKeyAndWeekOneIsAnnounced()
        {
            Load(2);
            Assert.Contains("k_ui_press_any_button", Session.Do("show"));

            Assert.Contains("k_ui_week 1", Session.Do("press Choose", "wait 1", "show"));
            Assert.Equal(1, _level.WeekManager.WeekCount);
            Session.Do("wait 2");
            Assert.Equal(InputGameMode.Board, _level.InputOverlord.GetGameMode());
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void TheMapTutorialShowsUntilAnyButton()
        {
            Load(2, tutorials: true);

            Assert.Contains("k_tutorial_map", Session.Do("press Choose", "wait 3", "show"));
            Assert.DoesNotContain("k_tutorial_map", Session.Do("press Choose", "show"));
            Assert.Equal(InputGameMode.Board, _level.InputOverlord.GetGameMode());
        }

        [Fact]
        public void ClickingASquareWalksThereAndOpensItsMenu()
        {
            Begin(2);

            Walk("Bank");

            Assert.Equal(BuildingType.Bank, _level.BuildingManager.CurrentOpenBuildingMenu.Type);
            Assert.Equal(BuildingType.Bank, Current.CurrentLocation);
            Assert.Equal(240 - 3 * 5, Current.TimePiece.TimeLeft);
            Assert.Equal(_level.BuildingManager.GetBuilding(BuildingType.Bank).Exit.transform.position,
                _level.MapManager.Avatars[Current.AvatarType].transform.position);
            Assert.Contains("event\tBuilding\tBank", Analytics);
            // The shorter way round the ring of 12, past CheapHousing's neighbour Culture
            Session.Do("click Exit");
            Walk("Culture");
            Assert.Equal(240 - 3 * 5 - 4 * 5, Current.TimePiece.TimeLeft);
        }

        [Fact]
        public void APlayerGetsAJobWorksStudiesAndShops()
        {
            Begin(2);

            Walk("GovernmentOffice");
            Session.Do("click ApplyJob_fastfood_cook", "click Exit");
            Walk("FastFood");
            Session.Do("click Work", "click Exit");
            int earned = Current.Wallet.Funds - 200;
            Walk("University");
            Session.Do("click Study_CommerceMediocre", "click EnrollYes", "click Study_CommerceMediocre", "click Exit");
            Walk("Market");
            Session.Do("click BuyItem_food_for_one_week", "click BuyItem_lottery_tickets");

            Assert.Equal("k_job_fastfood_cook", Current.CurrentJob.Name);
            Assert.True(earned > 0);
            Assert.Equal(1, Current.Educations.GetProgress(EducationType.CommerceMediocre));
            Assert.Equal(1, Current.FoodStorage.GetFoodCount());
            Assert.Equal(1, Current.LotteryTickets);
            var log = Analytics;
            foreach (var expected in new[] { "Job\tFastfoodCook (Jobs.Job)\tShort\t1", "Work\tRestaurant", "Study\t",
                         "Item\tk_item_food_for_one_week", "Item\tk_item_lottery_tickets" })
            {
                Assert.Contains("event\t" + expected, log);
            }
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void APlayerBanksRentsRelaxesInvestsAndWorksOut()
        {
            Begin(2);
            Current.Wallet.AddFunds(1000);
            Current.Rent.SetDueRent(200);

            Walk("Bank");
            Session.Do("click Deposit100", "click Withdraw100", "click TakeLoan");
            int loan = Current.LoanDept;
            Session.Do("click PayLoan100", "click PayRent", "click Exit");
            Walk("FancyHousing");
            Session.Do("click Rent", "click Exit");
            Walk("FancyHousing");
            Session.Do("click Relax", "click Exit");
            Walk("Bank");
            Session.Do("click SeeBroker", "click Invest_gold", "click Exit");
            Walk("Gym");
            Session.Do("click BuyItem_gym_workout");

            Assert.Equal(0, Current.BankDeposit);
            Assert.True(loan > 0);
            Assert.Equal(loan - 100, Current.LoanDept);
            Assert.False(Current.Rent.IsDue());
            Assert.Equal(BuildingType.FancyHousing, Current.CurrentApartment.BuildingType);
            Assert.True(Current.PlayerInvestments.HasInvestment(50));
            Assert.Equal(1, Current.WorkoutCount);
            var log = Analytics;
            foreach (var expected in new[] { "Bank Account\tDeposit", "Bank Account\tWithdraw", "Bank Loan\tApply", "Bank Loan\tPay", "Rent\t",
                         "Apartment\tFancyHousing", "Relax\t", "Investment\tInvestGold (Items.InvestmentItem)", "Item\tk_item_gym_workout" })
            {
                Assert.Contains("event\t" + expected, log);
            }
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void APlayersWidgetOpensTheInformationWindow()
        {
            Begin(2);

            Assert.Contains("k_menu_player 1", Session.Do("click PlayerWidget2", "show"));
            Assert.Equal(InputGameMode.PlayerInformation, _level.InputOverlord.GetGameMode());
            Session.Do("press Log");
            Assert.Equal(InputGameMode.Board, _level.InputOverlord.GetGameMode());
        }

        [Fact]
        public void AnActionWithoutCashOrTimeIsRefusedWithItsMessage()
        {
            Begin(2);
            Walk("Gym");
            Current.Wallet.RemoveFunds(200);

            Assert.Contains("k_message_not_enough_money", Session.Do("click BuyItem_gym_workout", "show"));
            Current.Wallet.AddFunds(200);
            Current.TimePiece.SpendTime(240);
            Assert.Contains("k_message_not_enough_time", Session.Do("click BuyItem_gym_workout", "show"));

            Assert.Equal(0, Current.WorkoutCount);
            Assert.DoesNotContain("Item\t", Analytics);
        }

        [Fact]
        public void RunningOutOfTimeHandsOverTheTurnAndTheWeekEndsWithItsCards()
        {
            Begin(2);
            var first = Current;
            Walk("CheapHousing");
            Current.TimePiece.SpendTime(215);

            Session.Do("click Relax", "wait 4");
            Assert.NotSame(first, Current);
            Walk("CheapHousing");
            Current.TimePiece.SpendTime(215);
            Session.Do("click Relax", "wait 4");

            Assert.Same(first, Current);
            Assert.Equal(2, _level.WeekManager.WeekCount);
            Assert.Equal(InputGameMode.Weekend, _level.InputOverlord.GetGameMode());
            Assert.Contains("k_card_", Session.Do("show"));
            for (int i = 0; i < 10 && _level.InputOverlord.GetGameMode() == InputGameMode.Weekend; i++)
            {
                Session.Do("press Choose");
            }
            Assert.Equal(InputGameMode.Board, _level.InputOverlord.GetGameMode());
            Assert.Empty(first.WeekendStack);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void AnEarlierPlayerWhoLeavesSkipsNoOneAndTheRestAreSetOnce()
        {
            Begin(3);
            var players = _level.Game.PlayerShepherd.GetPlayers();
            for (int i = 0; i < 2; i++)
            {
                if (i == 1)
                {
                    _level.PlayerManager.RemovePlayer(players[0].Id);
                }
                Walk("CheapHousing");
                Current.TimePiece.SpendTime(215);
                Session.Do("click Relax", "wait 4");
            }

            Assert.Same(players[2], Current);
            Assert.Equal(1, _level.WeekManager.WeekCount);
            _level.Game.PlayerShepherd.SetPlayers(_level.Game.PlayerShepherd.GetPlayers());
            Assert.Equal(new[] { players[1], players[2] }, _level.Game.PlayerShepherd.GetPlayers());
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void TheCpuPlaysItsBrainForAWholeWeek()
        {
            Begin(1, cpu: true);
            var cpu = _level.Game.PlayerShepherd.GetPlayers()[1];
            Walk("CheapHousing");
            Current.TimePiece.SpendTime(215);

            Session.Do("click Relax", "wait 60");

            Assert.Equal(2, _level.WeekManager.WeekCount);
            Assert.Equal(1, _level.AiDirector.CurrentWeekIndex);
            Assert.NotEqual(200, cpu.Wallet.Funds);
            Assert.DoesNotContain("event\tWork", Analytics);
            Assert.Empty(Exceptions);
        }
    }
}
