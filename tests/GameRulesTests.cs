using System.Collections.Generic;
using System.Reflection;
using Activities;
using Activities.Types;
using Level;
using Educations;
using Experiences;
using Game;
using Investments;
using Items;
using Players;
using Types;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class GameRulesTests
    {
        private static Player PlayerWith(int funds, int happiness, int health, int educationProgress)
        {
            var player = new Player();
            player.Wallet.SetFunds(funds);
            player.Happiness.SetScore(happiness);
            player.Health.SetScore(health);
            var education = ScriptableObject.CreateInstance<Education>();
            JsonUtility.FromJsonOverwrite("{\"_type\":" + (int)EducationType.BusinessBachelor + "}", education);
            player.Educations.Add(new Degree(education) { Progress = educationProgress });
            return player;
        }

        [Fact]
        public void ShortGameIsWonByThePlayerWhoMeetsEveryGoal()
        {
            var winner = PlayerWith(Difficulty.ShortValue, Difficulty.ShortValue, Difficulty.ShortValue, 10);
            var shortOfHealth = PlayerWith(5000, 5000, Difficulty.ShortValue - 1, 10);
            var difficulty = new Difficulty();

            Assert.Same(winner, difficulty.CheckForVictory(new List<Player> { shortOfHealth, winner }, DifficultyType.Short));
            Assert.Null(difficulty.CheckForVictory(new List<Player> { shortOfHealth }, DifficultyType.Short));
            Assert.Null(difficulty.CheckForVictory(new List<Player> { winner }, DifficultyType.Medium));
        }

        [Fact]
        public void DegreesSortFinishedFirstWhicheverOrderTheyComeIn()
        {
            var finished = PlayerWith(0, 0, 0, 10).Educations.GetDegrees()[0];
            finished.Finished = true;
            var unfinished = PlayerWith(0, 0, 0, 3).Educations.GetDegrees()[0];
            var degrees = new List<Degree> { finished, unfinished };
            var reversed = new List<Degree> { unfinished, finished };

            degrees.Sort();
            reversed.Sort();

            Assert.Equal(new[] { finished, unfinished }, degrees);
            Assert.Equal(degrees, reversed);
        }

        [Fact]
        public void JobExperienceSetFromAPeersDataHasTheLevelOfThatExperience()
        {
            var player = new Player();

            player.JobExperience.SetXp(JobExperience.XpForLevel(3));

            Assert.True(player.JobExperience.HasExperience(3));
        }

        [Fact]
        public void ClothesWornOutToNakedBringTheBuyClothesCardAtTheWeekEnd()
        {
            Session.Start();
            Session.Do("click LocalGameButton", "click Players1", "click Avatar1", "click Short", "click No");
            var level = Object.FindObjectOfType<LevelManager>();
            var player = level.PlayerManager.CurrentPlayer;
            var clothes = ScriptableObject.CreateInstance<ClothesItem>();
            clothes.Type = ClothesType.Normal;
            clothes.Durability = 2;
            player.Clothes.ChangeClothes(clothes);
            player.Wallet.SetFunds(5000);
            var buyClothes = (Activity)typeof(ActivityManager).GetField("_needNewClothes", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(level.ActivityManager);

            level.WeekManager.UpdatePlayerForNextRound(player);
            Assert.True(player.Clothes.CompareClothes(ClothesType.Normal));
            Assert.DoesNotContain(player.WeekendStack, card => card.Id == buyClothes.Id);

            level.WeekManager.UpdatePlayerForNextRound(player);
            Assert.True(player.Clothes.IsNaked());
            Assert.Contains(player.WeekendStack, card => card.Id == buyClothes.Id);
        }

        [Fact]
        public void InvestmentPricesAreReadFromTheStockJson()
        {
            var manager = new GameObject("Level").AddComponent<InvestmentManager>();
            manager.Json = new TextAsset("{\"ItemPrices\":[{\"Id\":50,\"PriceList\":[{\"Values\":[1,2,3]},{\"Values\":[4,5,6]}]}]}");

            manager.LoadInvestmentData(new Dictionary<int, int> { { 50, 1 } });

            Assert.Equal(6, manager.GetInvestmentPrice(50, 3));
        }
    }
}
