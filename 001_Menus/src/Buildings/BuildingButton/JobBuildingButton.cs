using Types;
using UnityEngine;

namespace Buildings.BuildingButton {
	/// <summary>
	/// Holds the building type that a job button belongs to.
	/// </summary>
	public class JobBuildingButton : MonoBehaviour {
		/// <summary>
		/// Serialized for the inspector; no member of this class reads it.
		/// </summary>
		[SerializeField] BuildingType BuildingType;
	}
}
