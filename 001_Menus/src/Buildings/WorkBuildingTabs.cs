using System.Collections.Generic;
using Events;
using Inputs;
using Menus;
using Players;
using UnityEngine;

namespace Buildings {
	public class WorkBuildingTabs : WorkBuilding {
		[SerializeField] protected List<GameObject> _contents; // The content GameObjects of all tabs.
		[SerializeField] protected List<TabButton> _tabs; // The TabButtons.
		[SerializeField] protected List<GameObject> _firstButtons; // The first selectable objects in each tab.
		protected Dictionary<int, int> _itemPos; // Contains the ID of the items plus the tab it is contained in.
		protected int _currentTab; // The current tab.

		protected void Start() {
			base.Start();

			_exitButton.onClick.AddListener(Exit);
			for (var i = 0; i < _tabs.Count; i++) {
				// Needed for the lambda expression.
				var index = i;
				_tabs[i].Button.onClick.AddListener(() => ChangeTabs(index));
			}

			// Starts at 1 so only the first tab's content is visible at start; _contents needs at
			// least as many entries as _tabs.
			for (var i = 1; i < _tabs.Count; i++) {
				_contents[i].SetActive(false);
			}
		}

		/// <summary>
		/// Called when the player enters the building.
		/// </summary>
		protected override void OnEnter() {
			base.OnEnter();
			// Entering always reopens the first tab.
			OnTabClicked(0);
		}

		/// <summary>
		/// Called when the player changes tab with a button.
		/// </summary>
		public void TabForward() {
			// Invoking the tab's onClick goes through ChangeTabs, so keyboard swaps are reported
			// like clicks.
			_contents[_currentTab].SetActive(false);
			_currentTab++;
			if (_currentTab >= _contents.Count) {
				_currentTab = 0;
			}

			_tabs[_currentTab].Button.onClick.Invoke();
		}

		/// <summary>
		/// Called when the player changes tab with a button.
		/// </summary>
		public void TabBack() {
			_contents[_currentTab].SetActive(false);
			_currentTab--;
			if (_currentTab < 0) {
				_currentTab = _contents.Count - 1;
			}

			_tabs[_currentTab].Button.onClick.Invoke();
		}

		private void ChangeTabs(int index) {
			// Only clicks are reported; direct OnTabClicked calls such as on enter or from the AI
			// are not.
			EventManager.Instance.ActionReceiver.PlayerSwappingTab(index, Type);
			OnTabClicked(index);
		}

		/// <summary>
		/// Replaces the current tab with the selected.
		/// </summary>
		public virtual void OnTabClicked(int index) {
			_currentTab = index;
			// Indexes _tabs by _contents' count, so both lists must be the same length.
			for (var i = 0; i < _contents.Count; i++) {
				_tabs[i].SetButtonOff();
				_contents[i].SetActive(i == index);
			}

			_tabs[index].SetButtonOn();
			_firstSelectedObject = _firstButtons[index].gameObject;
			InputOverlord.Instance.SetSelectedGameObject(_firstButtons[index].gameObject);
		}

		/// <summary>
		/// Should only be used for the AI player action performer.
		/// Selects the correct tab to contain this item.
		/// </summary>
		public void AiEnableTabContainingItem(int id) {
			// Throws KeyNotFoundException when the ID has no entry in _itemPos.
			var tab = _itemPos[id];
			OnTabClicked(tab);
		}
	}
}
