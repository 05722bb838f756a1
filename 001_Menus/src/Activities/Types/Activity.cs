using System;
using GameSparks.Core;
using Level;
using Network;
using Players;
using Sirenix.OdinInspector;
using Types;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Activities.Types {
	public class Activity : SerializedScriptableObject {
        //Data
		public int Id;
        public ActivityCardType Type;
        
        //Description data
        [Space]
        public string Header;
        public string Body;
        public int Tier;
        [BoxGroup("Bonuses")] public int MinHappiness;
        [BoxGroup("Bonuses")] public int MaxHappiness;
        [BoxGroup("Bonuses")] public int MinCash;
        [BoxGroup("Bonuses")] public int MaxCash;
        [BoxGroup("Bonuses")] public int MinFitness;
        [BoxGroup("Bonuses")] public int MaxFitness;
        [BoxGroup("Bonuses")] public int Time;

        [BoxGroup("Story")] public int Story;
        [BoxGroup("Story")] public int Chapter;

        //Sprites
        [Space]
        public Sprite Image;


		/// <summary>
		/// Each call rolls cash, happiness and fitness again, so repeated calls can return
		/// different values.
		/// </summary>
		public Network.NetworkData.PlayerWeekData.CardData GetCardData(Player player) {
			Network.NetworkData.PlayerWeekData.CardData cardData = new Network.NetworkData.PlayerWeekData.CardData {
				Id = Id,
				Time = Time,
				Cash = GetCashValue(player.Wallet.Funds),
				Happy = GetHappinessValue(player.Happiness.Score),
				Health = GetFitnessValue(player.Health.Score)
			};

			return cardData;
		}
		
        protected virtual int GetCashValue(int currentCash) {
            int result = GetValue(MinCash, MaxCash);
			
			// Inflation scales only cash, and it is applied after the roll. For example, -10 at
			// 1.3 inflation becomes -13.
			result = (int) Mathf.Round(result * InflationState.Inflation);
			
			//Prevents negative numbers into the negatives if current cash does not cover it
			if (result < 0 && Math.Abs(result) > currentCash)
				result = -currentCash;
			
            // With 8 funds, a roll of -13 has been capped at -8 here. Positive results are never
            // capped.
            return result;
        }
		
		/// <summary>
		/// Happiness and fitness are not scaled by inflation.
		/// </summary>
		private int GetHappinessValue(int currentHappiness) {
			int result = GetValue(MinHappiness, MaxHappiness);

			//Prevents negative numbers into the negatives if current happy does not cover it
			if (result < 0 && Math.Abs(result) > currentHappiness)
				result = -currentHappiness;

			return result;
		}
		
		private int GetFitnessValue(int currentFitness) {
			int result = GetValue(MinFitness, MaxFitness);

			//Prevents negative numbers into the negatives if current health does not cover it
			if (result < 0 && Math.Abs(result) > currentFitness)
				result = -currentFitness;

			return result;
		}

        /// <summary>
        /// Random.Range with ints excludes max, so the +1 makes max reachable. Swapped bounds still
        /// work: (5, -3) yields -3 through 5.
        /// </summary>
        private static int GetValue(int min, int max) {
			//If the values are not in the correct sequence,
			//the player is likely trading something for another
			if (min > max) {
				int temp = min;
				min = max;
				max = temp;
			}
			
			return Random.Range(min, max + 1);
        }
    }
}
