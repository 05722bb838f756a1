using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Level;
using Players;
using Saves;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Players saved and loaded back through LevelManager.SaveGameManager in a running game, with HOME set to a
    /// temp folder: .NET's documents folder on Linux is $HOME/Documents, so no save lands in the real home.</summary>
    public class SaveTests : IDisposable
    {
        private readonly string _home = Environment.GetEnvironmentVariable("HOME");
        private readonly string _games;
        private LevelManager _level;

        private Player Current => _level.PlayerManager.CurrentPlayer;

        public SaveTests()
        {
            var temp = Path.Combine(Path.GetTempPath(), "nttr-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            Environment.SetEnvironmentVariable("HOME", temp);
            _games = Path.Combine(temp, "Documents", "My Games", "No Time to Relax");
            Session.Start();
            PlayerPrefs.SetInt("Tutorial", 0);
            Session.Do(new[] { "LocalGameButton", "Players2", "Avatar1", "Avatar2", "Short", "No" }
                .SelectMany(name => new[] { "click " + name, "wait 1" }).ToArray());
            Session.Do("press Choose", "wait 2");
            _level = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>();
        }

        public void Dispose() => Environment.SetEnvironmentVariable("HOME", _home);

        /// <summary>Goes home, spends the time left but a little, and relaxes: the turn passes.</summary>
        private void EndTurn(string home)
        {
            Session.Do("click " + home, "wait 2");
            Current.TimePiece.SpendTime(Current.TimePiece.TimeLeft - 10);
            Session.Do("click Relax", "wait 4");
        }

        [Fact]
        public void PlayersSavedAfterAWeekLoadBackWithTheirStateAsTheCodeCopiesIt()
        {
            Current.Wallet.AddFunds(1000);
            Session.Do("click GovernmentOffice", "wait 2", "click ApplyJob_fastfood_cook", "click Exit", "click FastFood", "wait 2",
                "click Work", "click Exit", "click University", "wait 2", "click Study_CommerceMediocre", "click EnrollYes",
                "click Study_CommerceMediocre", "click Exit", "click Clothing", "wait 2", "click BuyItem_clothes_smart", "click Exit");
            EndTurn("CheapHousing");
            Current.Wallet.AddFunds(1000);
            Session.Do("click Market", "wait 2", "click BuyItem_food_for_one_week", "click Exit", "click Appliances", "wait 2",
                "click BuyItem_refrigerator", "click Exit", "click FancyHousing", "wait 2", "click Rent", "click Exit");
            EndTurn("FancyHousing");
            for (int i = 0; i < 10 && _level.InputOverlord.GetGameMode() == Types.InputGameMode.Weekend; i++)
            {
                Session.Do("press Choose");
            }
            Assert.Equal(2, _level.WeekManager.WeekCount);

            var players = _level.Game.PlayerShepherd.GetPlayers();
            _level.SaveGameManager.SaveGame("week", players, _level.WeekManager.WeekCount, _level.Game.Difficulty, _level.Game.IsAiGame);
            var data = _level.SaveGameManager.LoadGame("week");
            Assert.True(File.Exists(Path.Combine(_games, "week")));

            Assert.Equal(2, data.CurrentWeek);
            for (int i = 0; i < players.Count; i++)
            {
                var saved = players[i];
                var loaded = new Player(data.Players[i], _level);
                Assert.Equal((saved.Id, saved.Name, saved.AvatarType, saved.Wallet.Funds, saved.BankDeposit, saved.LoanDept),
                    (loaded.Id, loaded.Name, loaded.AvatarType, loaded.Wallet.Funds, loaded.BankDeposit, loaded.LoanDept));
                Assert.Same(saved.CurrentJob, loaded.CurrentJob);
                Assert.Same(saved.CurrentApartment, loaded.CurrentApartment);
                Assert.Equal((saved.Clothes.Current, saved.Clothes.Deterioration), (loaded.Clothes.Current, loaded.Clothes.Deterioration));
                Assert.Equal(saved.Educations.GetDegrees().Select(d => (d.Education, d.Progress, d.Finished)),
                    loaded.Educations.GetDegrees().Select(d => (d.Education, d.Progress, d.Finished)));
                Assert.Equal(saved.Appliances.GetAll(), loaded.Appliances.GetAll());
                Assert.Equal((saved.Happiness.Score, saved.Health.Score, saved.TimePiece.TimeLeft, saved.Rent.DueRent, saved.Rent.OwedRent),
                    (loaded.Happiness.Score, loaded.Health.Score, loaded.TimePiece.TimeLeft, loaded.Rent.DueRent, loaded.Rent.OwedRent));
                Assert.Equal((saved.FoodStorage.GetFoodCount(), saved.FoodStorage.HasFridge, saved.EatenItems.Count),
                    (loaded.FoodStorage.GetFoodCount(), loaded.FoodStorage.HasFridge, loaded.EatenItems.Count));
                Assert.Equal(saved.BuildingExperience.Xp, loaded.BuildingExperience.Xp);
                Assert.Equal((saved.JobExperience.Xp, saved.JobExperience.HasExperience(1)),
                    (loaded.JobExperience.Xp, loaded.JobExperience.HasExperience(1)));
            }
            Assert.Equal(("k_job_fastfood_cook", Types.ClothesType.Tier2, 2, 4), (players[0].CurrentJob.Name, players[0].Clothes.Current,
                players[0].Educations.GetDegrees().Count, players[0].JobExperience.Xp));
            Assert.Equal((Types.BuildingType.FancyHousing, 1, 1), (players[1].CurrentApartment.BuildingType, players[1].Appliances.GetAll().Count,
                players[1].EatenItems.Count));
        }

        [Fact]
        public void APlayerSavedMidWeekLoadsWithItsStressAndStoriesAndTheGameWithItsLengthAndCpu()
        {
            Current.Stress.Level = 3;
            Session.Do("click CheapHousing", "wait 2", "click Relax", "click Exit");
            Assert.True(Current.Stress.Relaxed);

            _level.SaveGameManager.SaveGame("mid", _level.Game.PlayerShepherd.GetPlayers(), 1, Types.DifficultyType.Long, true);
            var data = _level.SaveGameManager.LoadGame("mid");
            var loaded = new Player(data.Players[0], _level);

            Assert.Equal((Types.DifficultyType.Long, true), (data.DifficultyType, data.IsAiGame));
            Assert.Equal((3, true), (loaded.Stress.Level, loaded.Stress.Relaxed));
            loaded.ActivityStory.AddStory(7, 2);
            Assert.Equal(2, loaded.ActivityStory.GetStory(7).Chapter);
        }

        [Fact]
        public void AFileThatIsNotASaveOrHoldsOtherTypesIsRefused()
        {
            Directory.CreateDirectory(_games);
            File.WriteAllText(Path.Combine(_games, "text"), "not a save");
            Assert.ThrowsAny<SerializationException>(() => _level.SaveGameManager.LoadGame("text"));

            BinarySerialization.WriteToBinaryFile(Path.Combine(_games, "clothes"), new Clothes.PlayerClothes());
            var error = Assert.Throws<SerializationException>(() => _level.SaveGameManager.LoadGame("clothes"));
            Assert.Equal("Type not allowed: Clothes.PlayerClothes", error.Message);
        }
    }
}
