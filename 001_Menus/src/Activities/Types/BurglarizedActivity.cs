using Sirenix.Utilities;
using Spaces;
using Users;
using UnityEngine;

namespace Activities.Types {
	public class BurglarizedActivity : Activity {
		[HideInInspector] public string Item;
	}
}
