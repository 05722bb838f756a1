// The game's data assets, as the scene files and the asset database held them: loaded once from the shipped
// Resources (001_Menus/Resources) and set on the "Level" object's components the way the game scene did.
using System.Collections.Generic;
using System.Linq;
using Activities;
using Activities.Types;
using AI;
using Buildings;
using Data;
using Data.LoadTextData;
using Debugs;
using Educations;
using Investments;
using Items;
using Jobs;
using Players;
using Types;
using UnityEngine;
using static Start.MenuParts;

namespace Start
{
    public static class GameData
    {
        public const int StartingJobId = 0;
        public const int FriesId = 2;
        public const int RefrigeratorId = 10;
        public const int StartingClothesId = 30;
        public const int NewspaperId = 58;

        // The weekend cards ActivityManager holds by field
        public const int FoodSpoiledCard = 30;
        public const int BurglarizedCard = 31;
        public const int CrimeWaveEndedCard = 32;
        public const int CrimeWaveStartedCard = 33;
        public const int ForgotToEatCard = 34;
        public const int SickCard = 35;
        public const int WonLotteryCard = 36;
        public const int MoneyFromRelativesCard = 37;
        public const int NeedNewClothesCard = 39;
        public const int LoanIncreasedCard = 40;
        public const int RentDueCard = 41;
        public const int VictoryCard = 42;
        public const int TooManyFriesCard = 43;
        public const int HealthyFoodCard = 44;
        public const int ApplianceBonusCard = 45;
        public const int LostJobCard = 48;
        public static readonly int[] StressCards = { 46, 47, 49 };

        private static JobStorage _jobs;
        private static ItemStorage _items;
        private static ActivityStorage _activities;
        private static List<Education> _educations;
        private static List<Apartment> _apartments;
        private static TextAsset _stockPrices;
        private static TextAsset _backerList;

        public static JobStorage Jobs => _jobs ??= Resources.Load<JobStorage>("Data/JobStorage");

        public static ItemStorage Items => _items ??= Link(Resources.Load<ItemStorage>("Data/ItemStorage"));

        public static ActivityStorage Activities => _activities ??= Resources.Load<ActivityStorage>("Data/ActivityStorage");

        /// <summary>The university's degrees (the skill tree), without the basic education every player starts with.</summary>
        public static List<Education> Educations => AllEducations.Where(e => e.Type != EducationType.Basic).ToList();

        public static Education StartingEducation => AllEducations.First(e => e.Type == EducationType.Basic);

        private static List<Education> AllEducations => _educations ??= Resources.LoadAll<Education>("Educations").ToList();

        /// <summary>The cheap apartment first, then the fancy one.</summary>
        public static List<Apartment> Apartments => _apartments ??= Resources.LoadAll<Apartment>("Apartments").ToList();

        public static TextAsset StockPrices => _stockPrices ??= Resources.Load<TextAsset>("price_data");

        public static TextAsset BackerList => _backerList ??= Resources.Load<TextAsset>("backers");

        public static Item GetItem(int id) => Items.Items.Find(item => item.Id == id);

        public static Job GetJob(int id) => Jobs.GetJob(id);

        public static Activity GetActivity(int id) => Activities.GetItem(id);

        /// <summary>How many CPU brains ship for a game length (CPU Brains/Short, Medium, Long, Marathon).</summary>
        public static int BrainCount(DifficultyType length) => Resources.LoadAll<TextAsset>("CPU Brains/" + length).Length;

        /// <summary>Sets every data field of the Level object's components, as the game scene held them (the scene's
        /// Add gave their lists and arrays, empty).</summary>
        public static void Fill(GameObject level)
        {
            var jobManager = level.GetComponent<JobManager>();
            Set(jobManager, "_jobStorage", Jobs);
            Set(jobManager, "_sprites", Enumerable.Range(0, 12).Select(i => new Sprite()).ToList());

            var itemManager = level.GetComponent<ItemManager>();
            Set(itemManager, "_lotteryTicket", GetItem(Market.LotteryTicketId));
            Set(itemManager, "_newspaper", GetItem(NewspaperId));
            Set(itemManager, "_refrigerator", GetItem(RefrigeratorId));
            Set(itemManager, "_itemStorage", Items);

            var activityManager = level.GetComponent<ActivityManager>();
            activityManager.ActivityStorage = Activities;
            Set(activityManager, "_forgotToEat", GetActivity(ForgotToEatCard));
            Set(activityManager, "_isSick", GetActivity(SickCard));
            Set(activityManager, "_wonLottery", GetActivity(WonLotteryCard));
            Set(activityManager, "_gotMoneyFromRelatives", GetActivity(MoneyFromRelativesCard));
            Set(activityManager, "_needNewClothes", GetActivity(NeedNewClothesCard));
            Set(activityManager, "_foodSpoiled", GetActivity(FoodSpoiledCard));
            Set(activityManager, "_rentIsDue", GetActivity(RentDueCard));
            Set(activityManager, "_loanDept", GetActivity(LoanIncreasedCard));
            Set(activityManager, "_victoryActivity", GetActivity(VictoryCard));
            Set(activityManager, "_tooManyFries", GetActivity(TooManyFriesCard));
            Set(activityManager, "_muggedActivity", GetActivity(ActivityManager.MuggedActivityId));
            Set(activityManager, "_burglarizedActivity", GetActivity(BurglarizedCard));
            Set(activityManager, "_crimeWaveStartedActivity", GetActivity(CrimeWaveStartedCard));
            Set(activityManager, "_crimeWaveEndedActivity", GetActivity(CrimeWaveEndedCard));
            Set(activityManager, "_lostJobActivity", GetActivity(LostJobCard));
            Set(activityManager, "_healthyFoodActivity", GetActivity(HealthyFoodCard));
            Set(activityManager, "_applianceBonusActivity", GetActivity(ApplianceBonusCard));
            Set(activityManager, "_stressActivities", StressCards.Select(GetActivity).ToArray());

            Set(level.GetComponent<EducationManager>(), "_education", Educations.Prepend(StartingEducation).ToList());

            var playerManager = level.GetComponent<PlayerManager>();
            playerManager.StartingJob = GetJob(StartingJobId);
            playerManager.StartingEducation = StartingEducation;
            playerManager.StartingApartment = Apartments[0];
            playerManager.StartingClothes = (ClothesItem)GetItem(StartingClothesId);
            Set(playerManager, "_fries", GetItem(FriesId));

            var investmentManager = level.GetComponent<InvestmentManager>();
            investmentManager.Json = StockPrices;
            investmentManager.Items = Items.Items.OfType<InvestmentItem>().ToList();

            var aiDirector = level.GetComponent<AiDirector>();
            Set(aiDirector, "ShortBrainCount", BrainCount(DifficultyType.Short));
            Set(aiDirector, "MediumBrainCount", BrainCount(DifficultyType.Medium));
            Set(aiDirector, "LongBrainCount", BrainCount(DifficultyType.Long));
            Set(aiDirector, "MarathonBrainCount", BrainCount(DifficultyType.Marathon));

            Set(level.GetComponent<BuildingManager>(), "_apartments", Apartments);
            Set(level.GetComponent<CheatManager>(), "_job", Jobs.Jobs.OrderBy(job => Get<int>(job, "_salary")).Last());
        }

        /// <summary>The references between assets that the asset database kept: a culture item's card, an appliance card's item.</summary>
        private static ItemStorage Link(ItemStorage items)
        {
            foreach (var culture in items.Items.OfType<CultureItem>())
                culture.AttachedActivity = Activities.Activities.OfType<CultureActivity>().FirstOrDefault(a => a.CultureId == culture.Id);
            foreach (var card in Activities.Activities.OfType<ApplianceActivity>())
                card.ApartmentItem = (ApartmentItem)items.Items.Find(item => item.Id == card.ApartmentItem.Id);
            return items;
        }
    }
}
