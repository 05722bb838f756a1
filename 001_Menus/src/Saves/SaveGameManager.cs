/*
 * Saves and loads whole games as binary files in a fixed subfolder of the user's personal
 * documents folder. SaveGame flattens each Player into a PlayerSaveGameData, wraps them with the
 * week, difficulty and AI flag in a SaveGameData, and writes that through BinarySerialization.
 * LoadGame reads the same file name back as a SaveGameData. Turning that data back into players is
 * done by the Player constructor that takes PlayerSaveGameData, which reads the parallel arrays
 * built here at matching indices.
 */
using System;
using System.IO;
using System.Linq;

namespace Saves
{
    public class SaveGameManager
    {
        /// <summary>
        /// Stamped into every save as SaveGameData.Version.
        /// </summary>
        private const float CurrentVersion = 0.1f;
        private const string Key = "YOUR_SAVE_KEY";
        private static readonly string GamesPath = Path.Combine("My Games", "No Time to Relax");

        public SaveGameManager()
        {
            // DoNotVerify returns the folder path without checking that it exists; the subfolder
            // itself is created on the first save.
            _path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify), GamesPath);
        }

        private readonly string _path;

        public void SaveGame(string name, System.Collections.Generic.List<Players.Player> players, int weekCount, Types.DifficultyType difficultyType, bool isAiGame)
        {
            // Creating the directory before each write lets the first save succeed where the
            // folder is missing. CreateDirectory also builds any missing parent folders.
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }
            
            // The save name is used directly as the file name, with no extension added.
            var fullPath = Path.Combine(_path, name);

            var playerCount = players.Count;
            var playerSaveGameDatas = new PlayerSaveGameData[playerCount];

            // Players keep their list order in the array, so a reload sees them in the same order.
            for (int i = 0; i < playerCount; i++)
            {
                playerSaveGameDatas[i] = ConvertPlayerToSaveGameData(players[i]);
            }

            var saveGameData = new SaveGameData
            {
                Version = CurrentVersion,
                CurrentWeek = weekCount,
                PlayerCount = players.Count,
                IsAiGame = isAiGame,
                DifficultyType = difficultyType,
                Players = playerSaveGameDatas
            };
            // Uses the default non-append mode, so saving under an existing name replaces that
            // file.
            BinarySerialization.WriteToBinaryFile(fullPath, saveGameData);
        }

        public SaveGameData LoadGame(string name)
        {
            // Throws if no file of that name exists, or if the file holds a type the restricted
            // binder rejects.
            return BinarySerialization.ReadFromBinaryFile<SaveGameData>(Path.Combine(_path, name));
        }
        
        /// <summary>
        /// Requires CurrentJob and CurrentApartment to be set, because their Id and BuildingType
        /// are read directly.
        /// </summary>
        private static PlayerSaveGameData ConvertPlayerToSaveGameData(Players.Player player) {
            // Only appliance ids are saved. Owned-time and shown flags are rebuilt fresh when the
            // Player load constructor re-adds each item.
            var applianceList = player.Appliances.GetAll();
            var applianceCount = applianceList.Count;
            var applianceIds = new int[applianceCount];

            for (int j = 0; j < applianceCount; j++)
            {
                applianceIds[j] = applianceList[j].Id;
            }

            // The three degree arrays are filled at the same index, so the loader can rebuild each
            // Degree from its type, progress and finished flag together.
            var playerDegreeList = player.Educations.GetDegrees();
            var degreeCount = playerDegreeList.Count;
            var types = new int[degreeCount];
            var progress = new int[degreeCount];
            var hasFinished = new bool[degreeCount];

            for (var j = 0; j < degreeCount; j++)
            {
                var degree = playerDegreeList[j];
                types[j] = (int) degree.Education.Type;
                progress[j] = degree.Progress;
                hasFinished[j] = degree.Finished;
            }

            // Copying the queue to a list keeps its front-to-back order, and the loader
            // re-enqueues in index order, so the first-added food stays at the front.
            var edibleItems = player.FoodStorage.GetStorage().ToList();
            var storageCount = edibleItems.Count;
            var id = new int[storageCount];
            var weekNumber = new int[storageCount];
            var healthEffect = new int[storageCount];

            for (int j = 0; j < storageCount; j++)
            {
                var edibleItem = edibleItems[j];
                id[j] = edibleItem.Id;
                weekNumber[j] = edibleItem.WeekNumber;
                healthEffect[j] = edibleItem.HealthEffect;
            }

            // Keys are taken once so the key and value arrays line up: index j holds a building
            // type as an int and its XP.
            var xpDict = player.BuildingExperience.Xp;
            var xpKeys = xpDict.Keys.ToArray();
            var xpCount = xpDict.Count;
            var buildingXpKeys = new int[xpCount];
            var buildingXpValues = new int[xpCount];

            for (int j = 0; j < xpCount; j++)
            {
                buildingXpKeys[j] = (int) xpKeys[j];
                buildingXpValues[j] = xpDict[xpKeys[j]];
            }

            var jobXp = player.JobExperience.Xp;

            // Eaten items are split into three parallel arrays, the same way as stored food.
            var eatenItems = player.EatenItems.ToList();
            var eatenItemsCount = eatenItems.Count;
            var eatenItemsId = new int[eatenItemsCount];
            var eatenItemsWeekNumber = new int[eatenItemsCount];
            var eatenItemsHealthEffect = new int[eatenItemsCount];

            for (int j = 0; j < eatenItemsCount; j++)
            {
                var edibleItem = eatenItems[j];
                eatenItemsId[j] = edibleItem.Id;
                eatenItemsWeekNumber[j] = edibleItem.WeekNumber;
                eatenItemsHealthEffect[j] = edibleItem.HealthEffect;
            }

            // Sickness, rent and stress are flattened into single fields, with the stress flags
            // kept as separate booleans beside the level.
            return new PlayerSaveGameData
            {
                Id = player.Id,
                NickName = player.NickName,
                Name = player.Name,
                HasEaten = player.HasEaten,
                Health = player.Health.Score,
                AvatarType = (int)player.AvatarType,
                BankDeposit = player.BankDeposit,
                LoanDept = player.LoanDept,
                LotteryTickets = player.LotteryTickets,
                CurrentLocation = (int) player.CurrentLocation,
                Cash = player.Wallet.Funds,
                TimeLeft = player.TimePiece.TimeLeft,
                Happiness = player.Happiness.Score,
                Clothes = (int) player.Clothes.Current,
                ClothesDeterioration = player.Clothes.Deterioration,
                Job = player.CurrentJob.Id,
                Apartment = (int) player.CurrentApartment.BuildingType,
                Appliances = applianceIds,
                EatenItemsId = eatenItemsId,
                EatenItemsWeekNumber = eatenItemsWeekNumber,
                EatenItemsHealthEffect = eatenItemsHealthEffect,
                Degrees = types,
                DegreesProgressed = progress,
                DegreesFinished = hasFinished,
                FoodStorageId = id,
                FoodStorageWeeks = weekNumber,
                FoodStorageHealthEffects = healthEffect,
                HasRefrigerator = player.FoodStorage.HasFridge,
                AteRottenFood = player.Sickness.AteRottenFood,
                IsStressed = player.Sickness.IsStressed,
                IsHungry = player.Sickness.IsHungry,
                DueRent = player.Rent.DueRent,
                OwedRent = player.Rent.OwedRent,
                BuildingXpKeys = buildingXpKeys,
                BuildingXpValues  = buildingXpValues,
                JobXp = jobXp,
                StressLevel = player.Stress.Level,
                StressRelaxed = player.Stress.Relaxed,
                StressExercised = player.Stress.Exercised,
                StressCultured = player.Stress.Cultured,
                StressMedicated = player.Stress.Medicated,
                StressAggravation = player.Stress.Aggravated,
                GotBoostBenefitThisRound = player.Stress.GotBoostBenefitThisRound,
                ExtraAccumulatedHealth = player.ExtraAccumulatedHealth,
                WorkedThisRound = player.WorkedThisRound,
                SkippedWorkCount = player.SkippedWorkCount,
                IsHuman = player.IsHuman
            };
        }
    }
}
