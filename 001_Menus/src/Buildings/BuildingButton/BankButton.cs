using UnityEngine;
using UnityEngine.UI;

namespace Buildings.BuildingButton {
	/// <summary>
	/// Specialized button for the bank that calls a transaction.
	/// </summary>
	public class BankButton : MonoBehaviour {
		/// <summary>
		/// Plain reference holder; this class adds no behavior of its own.
		/// </summary>
		public Button Button;
		public ButtonEffects ButtonEffects;
	}
}
