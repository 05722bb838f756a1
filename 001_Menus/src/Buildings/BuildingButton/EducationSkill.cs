using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Buildings.BuildingButton {
	/// <summary>
	/// Sets the state of buttons in the education building.
	/// </summary>
	public class EducationSkill : MonoBehaviour, ISelectHandler, IDeselectHandler {
		[SerializeField] private EducationType _type; // The education type.
		[SerializeField] private EducationType _prerequisite; // The unlock requirement.
		[SerializeField] private EducationType _prerequisiteAlt; // The alternative unlock requirement.
		[SerializeField] private Button _button;
		[SerializeField] private Image _badge; // The badge is the image on top of the button that the user can get.
		[SerializeField] private Text _badgeLevelLabel; // The text on the badge e.g. 50/50 or 3 KM.
		[SerializeField] private Image _pathOne; // The first line in connecting the skills.
		[SerializeField] private Image _pathTwo; // The second line in connecting the skills.
		[SerializeField] private ButtonEffects _buttonEffects;
		private UnityEngine.UI.ColorBlock _colorBlock;
		private Shadow _shadow;

		/// <summary>
		/// This snapshot is the unfinished look SetState restores.
		/// </summary>
		private void Awake() {
			_colorBlock = _button.colors;
			// A Shadow on the same object is required; it marks selection and starts hidden.
			_shadow = GetComponent<Shadow>();
			_shadow.enabled = false;
		}

		public EducationType Type => _type;

		public EducationType Prerequisite => _prerequisite;

		public Button Button => _button;

		// The order of events are such it is necessary to check alternative prerequisites after setting EducationSkillUiManager.Skills.
		public EducationType PrerequisiteAlt => _prerequisiteAlt;

		public ButtonEffects ButtonEffects => _buttonEffects;

		/// <summary>
		/// Sets the progress on the badge.
		/// </summary>
		/// <param name="progress">The progress shown on the badge.</param>
		public void SetBadgeProgress(int progress) {
			_badgeLevelLabel.text = progress.ToString();
		}

		/// <summary>
		/// Shows the badge when the user can unlock a new track...
		/// </summary>
		public void ShowBadge(Sprite sprite) {
			_badge.gameObject.SetActive(true);
			_badge.sprite = sprite;
			_badge.SetNativeSize();
			// The unlock badge shows no number, unlike the progress overload.
			_badgeLevelLabel.text = "";
		}

		// ...or when the user can advance in a track.
		public void ShowBadge(Sprite sprite, int progress) {
			_badge.gameObject.SetActive(true);
			_badge.sprite = sprite;
			_badge.SetNativeSize();
			_badgeLevelLabel.text = progress.ToString();
		}

		/// <summary>
		/// Hides the badge.
		/// </summary>
		public void HideBadge() {
			_badge.gameObject.SetActive(false);
		}

		/// <summary>
		/// Colors the paths based on the progress.
		/// </summary>
		/// <param name="color">The color of the paths.</param>
		public void ColorPath(Color color) {
			// _pathTwo is colored only when _pathOne exists; either may be unassigned.
			if (_pathOne) {
				_pathOne.color = color;
				if (_pathTwo) {
					_pathTwo.color = color;
				}
			}
		}

		/// <summary>
		/// Used to set the visual state of the education button.
		/// </summary>
		/// <param name="isFinished">True when the player has mastered the education. More specifically when their level is equal to or above the cap.</param>
		/// <param name="interactable">Whether or not the player can unlock a new skill by advancing in this education.</param>
		public void SetState(bool isFinished, bool interactable) {
			// Finished skills show white in disabled, highlighted and pressed states, so they look
			// alike whether interactable or not.
			if (isFinished) {
				var c = _button.colors;
				c.disabledColor = Color.white;
				c.highlightedColor = Color.white;
				c.pressedColor = Color.white;
				_button.colors = c;
			}
			else {
				_button.colors = _colorBlock;
			}

			// Interactability is set independently of isFinished.
			_button.interactable = interactable;
		}

		public void OnSelect(BaseEventData eventData) {
			_shadow.enabled = true;
		}

		public void OnDeselect(BaseEventData eventData) {
			_shadow.enabled = false;
		}
	}
}
