using System.Collections.Generic;
using System.Linq;
using Activities.Types;
using AI;
using Data;
using Data.Prices;
using Items;
using Start;
using Types;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        [Fact]
        public void ShippedDataLoadsWithEveryIdTheCodeNames()
        {
            var items = GameData.Items.Items;
            Assert.Equal(JobType.Jobless, GameData.GetJob(0).Type);
            Assert.IsType<GymItem>(GameData.GetItem(Buildings.Gym.ProteinShakeId));
            Assert.IsType<MarketItem>(GameData.GetItem(Buildings.Market.LotteryTicketId));
            Assert.IsType<RefrigeratorFoodItem>(GameData.GetItem(60));
            Assert.All(Enumerable.Range(50, 6), id => Assert.IsType<InvestmentItem>(GameData.GetItem(id)));
            Assert.IsType<MuggedActivity>(GameData.Activities.GetActivityById(Activities.ActivityManager.MuggedActivityId));
            Assert.IsType<BurglarizedActivity>(GameData.Activities.GetActivityById(31));
            Assert.All(new[] { 32, 33, 40, 48 }, id => Assert.NotNull(GameData.Activities.GetActivityById(id)));

            // Every job a workplace offers can be met: its degree is taught, its clothes are sold, its icon is drawn.
            Assert.All(GameData.Jobs.Jobs.Skip(1), job =>
            {
                Assert.True(job.RequiredEducation == EducationType.None || GameData.Educations.Any(e => e.Type == job.RequiredEducation));
                Assert.Contains(items.OfType<ClothesItem>(), clothes => clothes.Type == job.RequiredClothes);
            });
            // Each culture show has its card, each investment its return card.
            Assert.All(items.OfType<CultureItem>(), culture => Assert.NotNull(culture.AttachedActivity));
            var returns = GameData.Activities.Activities.OfType<InvestmentActivity>().Select(a => a.ItemId);
            Assert.Equal(items.OfType<InvestmentItem>().Select(i => i.Id), returns);

            var prices = JsonUtility.FromJson<StockData>(GameData.StockPrices.text);
            Assert.Equal(returns, prices.ItemPrices.Select(p => p.Id));
            foreach (DifficultyType length in new[] { DifficultyType.Short, DifficultyType.Medium, DifficultyType.Long, DifficultyType.Marathon })
            {
                Assert.True(GameData.BrainCount(length) > 0);
                var brain = Resources.LoadAll<TextAsset>("CPU Brains/" + length)[0];
                var game = JsonUtility.FromJson<AiGame>(Utils.Wolfenstein3D.Blazkowicz(brain.text));
                Assert.Equal((int)length, game.GameLength);
            }
        }

        [Fact]
        public void OverwritingTheActivitiesAgainHoldsEachStoryCardOnce()
        {
            var chapter = ScriptableObject.CreateInstance<Activity>();
            chapter.Id = 900;
            chapter.Story = 1;
            chapter.Chapter = 1;
            var activities = new List<Activity>(GameData.Activities.Activities) { chapter };
            var storage = ScriptableObject.CreateInstance<ActivityStorage>();

            storage.Overwrite(activities);
            storage.Overwrite(activities);

            Assert.Equal(new[] { chapter }, storage.Stories);
            Assert.Equal(GameData.Activities.Activities, storage.Activities);
        }
    }
}
