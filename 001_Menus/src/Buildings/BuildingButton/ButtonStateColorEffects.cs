/*
 * Sets a button's normal color to ColorOff for state 0 and ColorOn otherwise, and its highlighted
 * color to the States entry at that index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Buildings.BuildingButton {
	/// <summary>
	/// Changes the button color to indicate states.
	/// </summary>
	public class ButtonStateColorEffects : MonoBehaviour {
		public Button Button;
		public List<Color> States;
		public Color ColorOn;
		public Color ColorOff;

		public void SetColorState(int state) {
			// ColorBlock is a struct, so the copy is edited and then assigned back for the change
			// to take effect.
			var c = Button.colors;
			c.normalColor = state == 0 ? ColorOff : ColorOn;
			c.highlightedColor = States[state];
			Button.colors = c;
		}
	}
}
