/*
 * Recolors a background image, and optionally a text label, while the pointer is over the button.
 * On enter, StateToggle together with the matching Diverse flag picks the alternative color over
 * the highlighted one, and on exit the normal colors come back. Selection, press and submit events
 * are received but change nothing.
 */
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Buildings.BuildingButton {
	/// <summary>
	/// Changes the color of a GameObject to indicate when a button is hovered.
	/// </summary>
	[UsedImplicitly]
	public class AdvancedButtonEffects : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler,
		IPointerDownHandler, IPointerUpHandler, ISubmitHandler {
		/// <summary>
		/// The ShowIf attributes name the member whose value decides whether the field is drawn in
		/// the inspector.
		/// </summary>
		[BoxGroup("Background"), ShowIf("CheckStateForColor")]
		public Color NormalColor = Color.white;

		[BoxGroup("Background"), ShowIf("CheckStateForColor")]
		public Color HighlightedColor = Color.white;

		[BoxGroup("Background"), ShowIf("DiverseHoverStates")]
		public Color BackgroundColorAlternative = Color.white;

		[BoxGroup("Text"), ShowIf("CheckTextStateForColor")]
		public Color NormalTextColor = Color.white;

		[BoxGroup("Text"), ShowIf("CheckTextStateForColor")]
		public Color HighlightedTextColor = Color.white;

		[BoxGroup("Text"), ShowIf("DiverseTextHoverStates")]
		public Color TextColorAlternative = Color.white;

		[BoxGroup("Components"), ShowIf("TextEffectOnHover")] public Text Label;

		[BoxGroup("Components")] public Image Background;

		[BoxGroup("Type")] public ButtonEffectType BackgroundType;

		[BoxGroup("Type"), ShowIf("TextEffectOnHover")]
		public ButtonEffectType TextType;

		[BoxGroup("Background"), ShowIf("CheckStateForScale")]
		public GameObject Target;

		[BoxGroup("Background"), ShowIf("CheckStateForScale"), Range(0.1f, 2)]
		public int Scale;

		[BoxGroup("Background")] public bool DiverseHoverStates;

		[BoxGroup("Text")] public bool TextEffectOnHover;

		[BoxGroup("Text"), ShowIf("CheckTextStateForColor")]
		public bool DiverseTextHoverStates;

		/// <summary>
		/// Read only on pointer enter, and only matters when the matching Diverse flag is also set.
		/// </summary>
		public bool StateToggle;

		public void OnPointerEnter(PointerEventData eventData) {
			// Both flags must be true for the alternative color: with DiverseHoverStates true but
			// StateToggle false, HighlightedColor is still used.
			Background.color = DiverseHoverStates && StateToggle ? BackgroundColorAlternative : HighlightedColor;
			// Label is only touched when TextEffectOnHover is set, which is also the only case in
			// which the inspector shows it.
			if (TextEffectOnHover) {
				Label.color = DiverseTextHoverStates && StateToggle ? TextColorAlternative : HighlightedTextColor;
			}
		}

		public void OnPointerExit(PointerEventData eventData) {
			// Exit restores NormalColor whatever StateToggle is, so the alternative color lasts
			// only while the pointer stays over the button.
			Background.color = NormalColor;
			if (TextEffectOnHover) {
				Label.color = NormalTextColor;
			}
		}

		public void OnSelect(BaseEventData eventData) {
		}

		public void OnDeselect(BaseEventData eventData) {
		}

		public void OnPointerDown(PointerEventData eventData) {
		}

		public void OnPointerUp(PointerEventData eventData) {
		}

		public void OnSubmit(BaseEventData eventData) {
		}
	}
}
