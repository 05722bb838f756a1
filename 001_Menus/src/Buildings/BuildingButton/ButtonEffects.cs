using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Buildings.BuildingButton {
	/// <summary>
	/// Applies effects to buttons as well as handles button functionality.
	/// </summary>
	[RequireComponent(typeof(Button)), UsedImplicitly]
	public class ButtonEffects : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler,
		IPointerDownHandler, IPointerUpHandler, ISubmitHandler {
		// The color of the text when the button is in focus.
		[SerializeField, UsedImplicitly, ShowIf("_textColorOnHover")] private Color _hoverTextColor = Color.black;
		[SerializeField] private bool _downScaleOnClick = true; // If the button should be smaller when it is selected.
		[SerializeField] private bool _textColorOnHover;

		private Color _textColor;
		private Button _button;
		private Text[] _texts;
		private bool _pointerOver;
		private ColorBlock _defaultColorBlock;
		private bool _clickEffectRunning;

		/// <summary>
		/// Texts are gathered once, so Text components added later are never recolored.
		/// </summary>
		private void Awake() {
			_button = GetComponent<Button>();
			_texts = GetComponentsInChildren<Text>();
			if (_textColorOnHover) {
				// Needs at least one child Text when _textColorOnHover is set; the first text's
				// color becomes the rest color for all of them.
				_textColor = _texts[0].color;
			}
		}

		/// <summary>
		/// Plays a hover sound on the button.
		/// </summary>
		private static void HoverSound() {
			// Stopping first makes rapid hovers restart the sound instead of layering copies.
			MasterAudio.StopAllOfSound("UI_Click_Cut_mono");
			MasterAudio.PlaySound("UI_Click_Cut_mono");
		}

		/// <summary>
		/// Triggers a click effect.
		/// </summary>
		public void TriggerClickEffect() {
			StartCoroutine(ButtonEffect());
		}

		/// <summary>
		/// Shows a color effect by toggling the colors on the button shortly.
		/// </summary>
		private System.Collections.IEnumerator ButtonEffect() {
			// Defaults are captured only when no flash is running; otherwise the swapped colors of
			// a running flash would be saved as the defaults.
			if (!_clickEffectRunning) {
				_defaultColorBlock = _button.colors;
			}
			_clickEffectRunning = true;

			// Normal and highlighted colors are swapped so the button visibly flashes.
			var clickedColor = new ColorBlock {
				normalColor = _defaultColorBlock.highlightedColor,
				highlightedColor = _defaultColorBlock.normalColor,
				colorMultiplier = _defaultColorBlock.colorMultiplier,
				disabledColor = _defaultColorBlock.disabledColor,
				fadeDuration = _defaultColorBlock.fadeDuration,
				pressedColor = _defaultColorBlock.pressedColor,
			};

			_button.colors = clickedColor;

			ButtonDown();

			// The flash lasts 0.2 seconds before the defaults and scale are restored.
			yield return new WaitForSeconds(0.2f);

			_button.colors = _defaultColorBlock;
			_clickEffectRunning = false;

			ButtonUp();
		}

		/// <summary>
		/// Triggers the click effect as well as playing a sound.
		/// </summary>
		private void ButtonDown() {
			if (_downScaleOnClick) {
				// Shrinks the button by 3% while pressed; ButtonUp sets it back to 1.
				_button.transform.localScale = new Vector3(0.97f, 0.97f, 0.97f);
			}

			MasterAudio.StopAllOfSound("button_click1");
			MasterAudio.PlaySound("button_click1");
		}

		/// <summary>
		/// Resets the effects of ButtonDown().
		/// </summary>
		private void ButtonUp() {
			if (_downScaleOnClick) {
				_button.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}

		/// <summary>
		/// Triggered when the button is selected i.e. when the eventsystem's current selected object is the button.
		/// </summary>
		public void OnSelect(BaseEventData eventData) {
			if (_button.interactable) {
				HoverSound();
				if (_textColorOnHover) {
					ChangeTextColor(_hoverTextColor);
				}
			}
		}

		/// <summary>
		/// Triggered when the button is deselected i.e. when the button loses focus i.e. when a new EventSystem.current object is selected.
		/// </summary>
		public void OnDeselect(BaseEventData eventData) {
			// The hover color is kept while the pointer is still over the button, even if another
			// object took the selection.
			if (!_pointerOver && _textColorOnHover) {
				ChangeTextColor(_textColor);
			}
		}

		/// <summary>
		/// Triggered when the mouse hovers over the button.
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData) {
			if (_button.interactable) {
				// Hovering selects the button, so OnSelect handles sound and text color for mouse,
				// keyboard and gamepad alike.
				EventSystem.current.SetSelectedGameObject(gameObject);
			}

			_pointerOver = true;
		}

		/// <summary>
		/// Triggered when the mouse no longer hovers over the button.
		/// </summary>
		public void OnPointerExit(PointerEventData eventData) {
			if (_button.interactable) {
				// Clearing the selection calls OnDeselect while _pointerOver is still true, so the
				// text color is reset explicitly below.
				EventSystem.current.SetSelectedGameObject(null);
			}

			_pointerOver = false;

			if (_textColorOnHover) {
				ChangeTextColor(_textColor);
			}
		}

		/// <summary>
		/// Triggered when the left mouse button is pressed while the mouse is hovering over the button.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData) {
			ButtonDown();
		}

		/// <summary>
		/// Triggered when the player releases the left mouse button.
		/// </summary>
		public void OnPointerUp(PointerEventData eventData) {
			ButtonUp();
		}

		/// <summary>
		/// Triggered when the player presses the submit key e.g. the Return key or A-button.
		/// Used for visualizing the look and feel of a button being clicked when the player uses the keyboard or gamepad.
		/// </summary>
		public void OnSubmit(BaseEventData eventData) {
			ButtonDown();
			// Coroutines cannot start on an inactive object, so the scale is restored at once if
			// the submit deactivated it.
			if (gameObject.activeInHierarchy) {
				StartCoroutine(ButtonUpLate());
			}
			else {
				ButtonUp();
			}
		}

		/// <summary>
		/// If DisableButton calls a prompt stage the buttons will be active again,
		/// and the color change needs to be reset.
		/// </summary>
		public void ResetTextColor() {
			if (_textColorOnHover) {
				ChangeTextColor(_textColor);
			}
		}

		// Stores the current colors of the button as the default colors.
		private void OnEnable() {
			// Runs after Awake, so _button is already set.
			_defaultColorBlock = _button.colors;
		}

		/// <summary>
		/// Resets the original color of the text and the button and its scale, and sets the _pointerOver variable to false.
		/// </summary>
		private void OnDisable() {
			// If the object is deactivated during a flash its coroutine stops, so colors, scale
			// and the running flag are restored here.
			if (_textColorOnHover) {
				ChangeTextColor(_textColor);
			}

			_pointerOver = false;
			_clickEffectRunning = false;
			_button.colors = _defaultColorBlock;
			ButtonUp();
		}

		/// <summary>
		/// Resets the button effect.
		/// <para>Used by OnSubmit().</para>
		/// </summary>
		private System.Collections.IEnumerator ButtonUpLate() {
			yield return new WaitForSeconds(0.25f);
			ButtonUp();
		}

		/// <summary>
		/// Changes the color of the text to the specified color.
		/// </summary>
		/// <param name="color">The new color of the text.</param>
		private void ChangeTextColor(Color color) {
			foreach (var t in _texts) {
				t.color = color;
			}
		}
	}
}
