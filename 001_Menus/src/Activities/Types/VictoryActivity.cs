/*
 * Activity variant that stores a victor string hidden from the inspector.
 */
using UnityEngine;

namespace Activities.Types {
	public class VictoryActivity : Activity {
		[HideInInspector] public string Victor;
	}
}
