using System;
using System.Collections.Generic;
using Buildings.Items;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Events;
using Game;
using Inputs;
using Level;
using Network;
using Players;
using Spine.Unity;
using Tutorial;
using Types;
using Types.Comparers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Buildings {
	/// <summary>
	/// A work building is a building where the player can interact with a work button.
	/// This button will give the player money and function as the main source of the player's income.
	/// This type of building can also contain items the player can buy.
	/// </summary>
	public abstract class WorkBuilding : Building {
		[SerializeField] protected Button _workButton; // The button the player presses to do their job.
		[SerializeField] protected GameObject _workButtonHole; // A black area shown behind the button when tutorial is active.
		[SerializeField] protected SkeletonGraphic _characterPortrait; // The Spine graphic used to animate the character.

		private readonly Color PriceTagOnColor = new Color(0.44f, 0.74f, 0.38f); // The color for the price tag when the player can afford it.
		private readonly Color PriceTagOffColor = new Color(1f, 0.33f, 0.33f); // The color for the price tag when the player can't afford it.

		private List<ItemButton> _allItemButtons = new List<ItemButton>(); // Contains all the items in the building.

		private float _spineActionDuration;
		private float _spineTalkDuration;

		/// <summary>
		/// The portrait is required even without a work button, since both durations are read
		/// unconditionally.
		/// </summary>
		protected void Start() {
			if (_workButton) {
				_workButton.onClick.AddListener(OnWorkButtonClicked);
			}

			// The skeleton must contain "Action" and "Talk" animations.
			_spineActionDuration = _characterPortrait.SkeletonData.FindAnimation("Action").Duration;
			_spineTalkDuration = _characterPortrait.SkeletonData.FindAnimation("Talk").Duration;

			base.Start();
		}

		protected void AddItemButton(ItemButton itemButton) {
			_allItemButtons.Add(itemButton);
		}

		/// <summary>
		/// Triggers the talk animation for the building's portrait.
		/// </summary>
		protected void TriggerTalkAnimation() {
			if (_characterPortrait.AnimationState.ToString() != "Talk") {
				_characterPortrait.AnimationState.SetAnimation(0, "Talk", false);
				// Idle is queued with a delay equal to the talk clip length, so it loops after the
				// talk finishes.
				_characterPortrait.AnimationState.AddAnimation(0, "Idle", true, _spineTalkDuration);
			}
		}

		/// <summary>
		/// Triggers the action animation for the portrait.
		/// </summary>
		protected void TriggerActionAnimation() {
			if (_characterPortrait.AnimationState.ToString() != "Action") {
				_characterPortrait.AnimationState.SetAnimation(0, "Action", false);
				_characterPortrait.AnimationState.AddAnimation(0, "Idle", true, _spineActionDuration);
			}
		}

		/// <summary>
		/// Triggers the particles in the building. Combination of health and happiness.
		/// </summary>
		protected void TriggerParticles(int happiness, int health) {
			// Gets the currently selected GameObject.
			var go = EventSystem.current.currentSelectedGameObject;
			// Particles spawn at the selected object; nothing is emitted when nothing is selected.
			if (go) {
				if (happiness > 0) {
					// Count is a tenth of the value clamped to 1..70: 5 gives 1, 250 gives 25,
					// 1000 gives 70.
					ParticleManager.Instance.EmitParticles(ParticleType.Rainbow, Mathf.Clamp(happiness / 10, 1, 70), go.transform.position);
				}

				if (health > 0) {
					ParticleManager.Instance.EmitParticles(ParticleType.BloodHeart, Mathf.Clamp(health / 10, 1, 70), go.transform.position);
				}
			}
		}

		/// <summary>
		/// Updates the price tags when the player can/can't afford them.
		/// </summary>
		protected void UpdatePriceTags() {
			for (var i = 0; i < _allItemButtons.Count; i++) {
				var itemButton = _allItemButtons[i];
				// Compares against the price including any sale.
				itemButton.PriceTagImage.color = _player.Wallet.Funds >= itemButton.GetItemPrice() ? PriceTagOnColor : PriceTagOffColor;
			}
		}

		/// <summary>
		/// The callback called when the player clicks the work button.
		/// </summary>
		private void OnWorkButtonClicked() {
			// Clicks are ignored unless the player's current job is in this building.
			if (_player.CurrentJob.Location != Type) {
				return;
			}

			// The event manager decides the outcome; Work only shows it.
			var gameEvent = EventManager.Instance.PlayerPerformingWork(Type);
			Work(gameEvent.Successful, gameEvent.Type);
		}

		/// <summary>
		/// Performs the work done by the player.
		/// </summary>
		/// <param name="successful">Whether or not the work should be successful.</param>
		/// <param name="eventType">The type of the triggered event.</param>
		protected virtual void Work(bool successful, GameEventType eventType) {
			// Short bounce animation.
			var t = _workButton.transform.DOLocalMoveY(24, 0.1f);
			t.SetEase(Ease.Linear);
			// The button dips to local y 24 over 0.1s and returns to 45, so 45 is its resting
			// height.
			t.OnComplete(() => { _workButton.transform.DOLocalMoveY(45, 0.1f); });

			if (successful) {
				UpdatePriceTags();
				// Price tags and WorkedThisRound change only on successful work.
				_player.WorkedThisRound = true;

				MasterAudio.StopAllOfSound("building_work_button");
				MasterAudio.PlaySound("building_work_button");

				ParticleManager.Instance.EmitParticles(ParticleType.BloodCoin, 10, _workButton.transform.position);
			}
			else { // The player failed to work - show "failed work" message and play the talk animation.
				ShowTalkBubble(MessageManager.Instance.GetMessage(eventType), true);
				TriggerTalkAnimation();
			}
		}

		/// <summary>
		/// Imitates the online player performing work.
		/// </summary>
		/// <param name="cash">The amount of cash to earn.</param>
		/// <param name="timeCost">The amount of time to use.</param>
		/// <param name="success">Whether or not the work was successful.</param>
		/// <param name="eventType">The type of the triggered event.</param>
		public void WorkOnline(int cash, int timeCost, bool success, GameEventType eventType) {
			// Cash and time are applied only on success; Work then plays the same visuals as local
			// work.
			if (success) {
				EventManager.Instance.PlayerPerformingWork(cash, timeCost);
			}

			Work(success, eventType);
			// The finished action is signalled whether or not the work succeeded.
			NetworkManager.Instance.Realtime.FinishedAction();
		}

		/// <summary>
		/// Called when the player enters the building.
		/// </summary>
		protected override void OnEnter() {
			base.OnEnter();
			UpdatePriceTags();

			// Show an open message and trigger the talk animation on the portrait.
			ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "open"), true);
			TriggerTalkAnimation();

			// Disable the work button if the player doesn't have the work location as their job and no tutorial is showing.
			if (_workButton && !TutorialManager.IsShowingTutorial) {
				_workButton.gameObject.SetActive(_player.CurrentJob.Location == Type);
				_workButtonHole.gameObject.SetActive(_player.CurrentJob.Location == Type);
			}
		}

		/// <summary>
		/// Called when the player exits the building.
		/// </summary>
		public override void Exit() {
			base.Exit();
			_talkBubble.SetActive(false);
		}

		/// <summary>
		/// Should only be used for the AI player action performer.
		/// Retrieves the work button in the building.
		/// </summary>
		/// <returns>This building's work button.</returns>
		public Button AiGetWorkButton() {
			return _workButton;
		}

		/// <summary>
		/// Retrieves an item button based on the given ID.
		/// </summary>
		/// <param name="id">The ID of the item.</param>
		/// <returns>An item button.</returns>
		public ItemButton GetItemButton(int id) {
			// Returns the first match, or null when no item has this ID.
			foreach (var button in _allItemButtons) {
				if (button.Item.Id == id) {
					return button;
				}
			}

			return null;
		}

		/// <summary>
		/// Called before and after the tutorial.
		/// </summary>
		/// <param name="isEnabling">Whether the call is before or after the tutorial. True when before the tutorial.</param>
		public override void ToggleTutorial(bool isEnabling) {
			_talkBubble.SetActive(false);
			// Only buttons in buildings that aren't the player's workplace are shown before and
			// hidden after the tutorial; the workplace button is left as is.
			if (_workButton && _player.CurrentJob.Location != Type) {
				_workButton.gameObject.SetActive(isEnabling);
				_workButtonHole.gameObject.SetActive(isEnabling);
			}
		}
	}
}
