/*
 * Activity carrying an item string that is hidden from the inspector.
 */
using Sirenix.Utilities;
using UnityEngine;

namespace Activities.Types {
	public class BurglarizedActivity : Activity {
		[HideInInspector] public string Item;
	}
}
