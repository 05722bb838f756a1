/*
 * One recorded week. It holds the stat snapshot taken at the start of the week, which AiDirector
 * checks during replay, plus the week's cards, unavailable jobs, sale ids and ordered actions. The
 * setters copy their input into new lists, so later changes to the player's sets or the recorder's
 * buffer do not reach the round.
 */
using System.Collections.Generic;
using Network;
using Players;
using Types;
using Types.Comparers;
using UnityEngine;

namespace AI {
	[System.Serializable]
	public class AiRound {
		public int Week;
		public float Inflation;

		public int WealthScore;
		public int HealthScore;
		public int HappinessScore;
		public int EducationScore;

		public int FoodCount;

		public int HealthDifference;
		public int HappinessDifference;
		public List<Network.NetworkData.PlayerWeekData.CardData> WeekActivities;
		public List<int> UnavailableJobIds;
		public List<int> SaleIds;
		public List<AiAction> RoundActions;
			
		/// <summary>
		/// EducationScore and Inflation are left for callers to fill in; RoundActions stays null
		/// until SetRoundActions is called.
		/// </summary>
		public AiRound(Player player, int week) {
			Week = week;
			WealthScore = player.Wealth;
			HealthScore = player.Health.Score;
			HappinessScore = player.Happiness.Score;
			WeekActivities = new List<Network.NetworkData.PlayerWeekData.CardData>(2);
			UnavailableJobIds = new List<int>();
			SaleIds = new List<int>();
		}

		public void SetUnavailableJobs(HashSet<int> unavailableJobIds) {
			UnavailableJobIds = new List<int>(unavailableJobIds);
		}
		
		public void SetSaleIds(HashSet<int> saleIds) {
			SaleIds = new List<int>(saleIds);
		}

		public void SetRoundActions(List<AiAction> actions) {
			RoundActions = new List<AiAction>(actions);
		}
	}
	
}
