/*
 * Aggregates one player's whole game state: identity, money, time, food, health, happiness,
 * stress, education, appliances, experience and location. There are three ways to build one. The
 * parameterless constructor creates fresh empty components; the network constructor chains to it
 * and then copies identity from a lobby player. The save constructor rebuilds every component from
 * a PlayerSaveGameData record, looking up jobs, apartments, items and educations through a
 * LevelManager. The components are readonly references whose contents other code mutates, and
 * Wealth derives net worth from them.
 */
using System;
using System.Collections.Generic;
using Activities;
using Experiences;
using Investments;
using Level;
using Saves;
using Types;
using UnityEngine;

namespace Players
{
    [Serializable]
    public class Player
    {
        public Player()
        {
            Wallet = new Wallet();
            TimePiece = new TimePiece();
            Educations = new Educations();
            Appliances = new Appliances();
            PlayerInvestments = new PlayerInvestments();
            FoodStorage = new FoodStorage();
            Happiness = new Happiness(0);
            Health = new Health(0);
            Clothes = new Clothes.PlayerClothes();
            Sickness = new Sickness();
            Rent = new Rent();
            EatenItems = new List<FoodStorage.EdibleItem>();
            BuildingExperience = new BuildingExperience();
            JobExperience = new JobExperience();
            Stress = new Stress();
            ActivityStory = new ActivityStory();

            // These defaults are set only here. The save constructor does not chain to this one,
            // so it leaves CurrentFood at 0 and takes IsHuman from the save.
            CurrentLocation = BuildingType.Work;
            CurrentFood = -1;
            HasEaten = false;
            IsHuman = true;
        }

        public Player(Network.NetworkPlayer networkPlayer, string myId) : this()
        {
            Id = networkPlayer.Id;
            PeerId = networkPlayer.PeerId;
            NickName = networkPlayer.DisplayName;
            Name = networkPlayer.DisplayName;
            IsHost = networkPlayer.IsHost;
            Order = networkPlayer.Order;
            // IsMe marks the local player by matching the lobby id against the caller's own id.
            IsMe = Id == myId;
            IsReady = false;
            // The avatar arrives as a number and is cast straight to the enum.
            AvatarType = (AvatarType)networkPlayer.Avatar;
        }

        /// <summary>
        /// Does not call this(), so every readonly component must be assigned in this body. The
        /// Sales, UnavailableJobIds and WeekendStack field initializers still run.
        /// </summary>
        public Player(PlayerSaveGameData saveGameData, Level.LevelManager levelManager)
        {
            Id = saveGameData.Id;
            NickName = saveGameData.NickName;
            Name = saveGameData.Name;
            HasEaten = saveGameData.HasEaten;
            AvatarType = (AvatarType)saveGameData.AvatarType;
            BankDeposit = saveGameData.BankDeposit;
            LoanDept = saveGameData.LoanDept;
            LotteryTickets = saveGameData.LotteryTickets;
            CurrentLocation = (BuildingType) saveGameData.CurrentLocation;

            Wallet = new Wallet(saveGameData.Cash);
            TimePiece = new TimePiece(saveGameData.TimeLeft);

            Educations = new Educations();
            // Degrees, DegreesFinished and DegreesProgressed are parallel arrays read at the same
            // index, so the other two must be at least as long as Degrees.
            var degreeSize = saveGameData.Degrees.Length;
            for (int i = 0; i < degreeSize; i++)
            {
                var degree = new global::Educations.Degree(levelManager.EducationManager.GetEducationForType((EducationType) saveGameData.Degrees[i]))
                {
                    Finished = saveGameData.DegreesFinished[i],
                    Progress = saveGameData.DegreesProgressed[i]
                };
                Educations.Add(degree);
            }

            Appliances = new Appliances();
            var applianceSize = saveGameData.Appliances.Length;
            for (int i = 0; i < applianceSize; i++)
            {
                // Re-adding through Appliances.Add gives each restored item an owned time of 0 and
                // an unshown flag.
                Appliances.Add(levelManager.ItemManager.GetApartmentItem(saveGameData.Appliances[i]));
            }

            PlayerInvestments = new PlayerInvestments();

            // The fridge flag is set before any items are enqueued. Items are added in array
            // order, which rebuilds the queue's saved front-to-back order.
            FoodStorage = new FoodStorage {HasFridge = saveGameData.HasRefrigerator};
            // FoodStorageWeeks sets the loop length, so FoodStorageId and FoodStorageHealthEffects
            // must be at least as long.
            for (int i = 0; i < saveGameData.FoodStorageWeeks.Length; i++)
            {
                FoodStorage.AddOne(saveGameData.FoodStorageId[i], saveGameData.FoodStorageWeeks[i],
                    saveGameData.FoodStorageHealthEffects[i]);
            }

            // IsHungry is not a constructor argument; it is assigned further down, after
            // EatenItems are rebuilt.
            Sickness = new Sickness(saveGameData.AteRottenFood, saveGameData.HasEaten,
                saveGameData.IsStressed);
            Rent = new Rent(saveGameData.DueRent, saveGameData.OwedRent);

            Happiness = new Happiness(saveGameData.Happiness);
            Health = new Health(saveGameData.Health);
            Clothes = new Clothes.PlayerClothes((ClothesType) saveGameData.Clothes, saveGameData.ClothesDeterioration);
            CurrentJob = levelManager.JobManager.GetJob(saveGameData.Job);
            CurrentApartment = levelManager.BuildingManager.GetApartment((BuildingType)saveGameData.Apartment);

            BuildingExperience = new BuildingExperience(saveGameData.BuildingXpKeys, saveGameData.BuildingXpValues);
            JobExperience = new JobExperience(saveGameData.JobXp);
            // Stress flags are restored through their setter methods, and only when the saved flag
            // is true.
            Stress = new Stress(saveGameData.StressLevel) {GotBoostBenefitThisRound = saveGameData.GotBoostBenefitThisRound};
            if (saveGameData.StressRelaxed) Stress.SetRelaxed();
            if (saveGameData.StressExercised) Stress.SetExercised();
            if (saveGameData.StressCultured) Stress.SetCultured();
            if (saveGameData.StressMedicated) Stress.SetMedicated();
            // Investments and the activity story start empty, as they do for a new player.
            ActivityStory = new ActivityStory();

            EatenItems = new List<FoodStorage.EdibleItem>();
            for (int i = 0; i < saveGameData.EatenItemsId.Length; i++)
            {
                EatenItems.Add(new FoodStorage.EdibleItem(saveGameData.EatenItemsId[i], saveGameData.EatenItemsWeekNumber[i],
                    saveGameData.EatenItemsHealthEffect[i]));
            }
            
            Sickness.IsHungry = saveGameData.IsHungry;
            
            ExtraAccumulatedHealth = saveGameData.ExtraAccumulatedHealth;
            WorkedThisRound = saveGameData.WorkedThisRound;
            SkippedWorkCount = saveGameData.SkippedWorkCount;
            IsHuman = saveGameData.IsHuman;
        }

        /// <summary>
        /// Net worth is cash plus bank deposit, minus the loan and both rent amounts. For example,
        /// 100 cash, 50 deposit, 30 loan, 20 due rent and 10 owed rent give 90. The result can go
        /// negative.
        /// </summary>
        public int Wealth => Wallet.Funds + BankDeposit - (LoanDept + Rent.DueRent + Rent.OwedRent);
        /// <summary>
        /// Zero or negative time left counts as out of time.
        /// </summary>
        public bool OutOfTime => TimePiece.TimeLeft <= 0;
        public HashSet<int> Sales = new HashSet<int>();
        public HashSet<int> UnavailableJobIds = new HashSet<int>();

        /// <summary>
        /// Starts with capacity for 10 cards; the capacity does not cap how many cards it can hold.
        /// </summary>
        public List<Network.NetworkData.PlayerWeekData.CardData> WeekendStack =
            new List<Network.NetworkData.PlayerWeekData.CardData>(10);

        public override string ToString() {
            return "Player " + Id + "\n" + Health + "\n" + BuildingExperience + "\n" + JobExperience + "\n";
        }

        public string Id;
        public int PeerId;
        public string NickName;
        public string Name;
        public int Order;
        public bool HasEaten;
        public int CurrentFood;
        public List<FoodStorage.EdibleItem> EatenItems;

        public AvatarType AvatarType;
        
        /// <summary>
        /// Readonly fixes which component object the player holds, but the objects themselves stay
        /// mutable.
        /// </summary>
        public readonly Wallet Wallet;
        public readonly TimePiece TimePiece;
        public readonly Educations Educations;
        public readonly Appliances Appliances;
        public readonly PlayerInvestments PlayerInvestments;
        public readonly FoodStorage FoodStorage;
        public readonly Happiness Happiness;
        public readonly Health Health;
        public readonly Clothes.PlayerClothes Clothes;
        public readonly Sickness Sickness;
        public readonly Rent Rent;
        public readonly Stress Stress;
        public readonly BuildingExperience BuildingExperience;
        public readonly JobExperience JobExperience;
        public readonly ActivityStory ActivityStory;

        public Jobs.Job CurrentJob;
        public Items.Apartment CurrentApartment;
        public BuildingType CurrentLocation;
        public Items.CultureItem CurrentCulture;
        public int BankDeposit;
        public int LoanDept;
        public int LotteryTickets;
        public int ExtraAccumulatedHealth;

        public bool IsHuman;
        public bool IsHost;
        public bool IsMe;
        public bool IsReady;
        public bool WorkedThisRound;
        public int SkippedWorkCount;
        public int WorkoutCount;
    }
}
