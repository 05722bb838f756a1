/*
 * Investment activity whose cash value is always MaxCash, skipping the random roll, inflation and
 * clamping.
 */
using Level;
using Network;
using Players;
using Types;
using UnityEngine;

namespace Activities.Types {
	public class InvestmentActivity : Activity {
		public int ItemId;
		public int BuyPrice;
		public int Profits;

		protected override int GetCashValue(int currentCash) {
			return MaxCash;
		}
	}
}
