/*
 * Base for building menu screens. Awake finds the LevelManager on the object tagged Level to get
 * the BuildingManager. Start takes the current player if OpenBuilding hasn't set one, marks the
 * building initialized and runs OnEnter. Later openings through OpenBuilding run OnEnter directly,
 * so it runs once per opening. Switching hands the same player to the target building's
 * OpenBuilding.
 */
using Events;
using Game;
using I2.Loc;
using Inputs;
using Level;
using Network;
using Players;
using Tutorial;
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Buildings
{
    public abstract class Building : Sirenix.OdinInspector.SerializedMonoBehaviour
    {
        [SerializeField] private BuildingType _type;
        [SerializeField] private string _buildingName;

        [SerializeField] protected Button _exitButton;

        [SerializeField] protected GameObject _firstSelectedObject;
        [SerializeField] protected GameObject _talkBubble;

        protected Player _player;

        protected BuildingManager BuildingManager;

        private bool _isInitialized;

        public BuildingType Type => _type;
        public string BuildingName => _buildingName;

        private Localize _talkBubbleText;
        private Coroutine _closeTalkBubble;

        /// <summary>
        /// Not virtual: subclasses declaring their own Awake or Start must call these through base.
        /// </summary>
        protected void Awake()
        {
            var level = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>();
            BuildingManager = level.BuildingManager;

            _talkBubbleText = _talkBubble.GetComponentInChildren<Localize>();
        }

        protected void Start()
        {
            // OpenBuilding may already have set the player before the first Start; only without
            // one is the current player taken and the building input mode set.
            if (_player == null)
            {
                var level = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>();
                _player = level.PlayerManager.CurrentPlayer;
                level.InputOverlord.SetGameMode(InputGameMode.Building);
            }

            _isInitialized = true;

            OnEnter();
        }

        public Button AiGetExitButton()
        {
            return _exitButton;
        }

        public virtual void Exit()
        {
            BuildingManager.OnPlayerLeftBuilding();
            gameObject.SetActive(false);
            BuildingManager.CurrentOpenBuildingMenu = null;
            BuildingManager.HighLightLastBuilding();
        }

        public void OpenBuilding(Player player)
        {
            gameObject.SetActive(true);
            _player = player;

            // Before Start has run, OnEnter is left to Start, so the first opening doesn't run it
            // twice.
            if (_isInitialized)
            {
                OnEnter();
            }
        }

        protected virtual void OnEnter()
        {
            _talkBubble.SetActive(false);
            BuildingManager.OnPlayerEnteredBuilding(this);

            // Tutorials are shown only to the local human player.
            if (_player.IsHuman && _player.IsMe && TutorialManager.ShowTutorials)
            {
                TutorialManager.ShowTutorial(Type);
            }

            SelectFirstObject();

            if (!_player.IsHuman)
            {
                AI.AiDirector.Instance.EnteredBuilding();
            }

            if (GameManager.IsOnline)
            {
                NetworkManager.Instance.Realtime.FinishedAction();
            }
        }

        protected void ShowTalkBubble(string term, bool closedAfterTime = true)
        {
            // Stopping the pending close gives a new message its full 3.5 seconds. With
            // closedAfterTime false, the bubble stays until something else hides it.
            if (_closeTalkBubble != null) StopCoroutine(_closeTalkBubble);

            _talkBubble.SetActive(true);
            _talkBubbleText.Term = term;

            if (closedAfterTime)
            {
                _closeTalkBubble = StartCoroutine(CloseBubbleDuration());
            }
        }

        private System.Collections.IEnumerator CloseBubbleDuration()
        {
            yield return new WaitForSeconds(3.5f);
            _talkBubble.SetActive(false);
        }

        public void SelectFirstObject()
        {
            InputOverlord.Instance.SetSelectedGameObject(_firstSelectedObject);
        }

        public void OnSwitchBuildingClicked(BuildingType buildingType)
        {
            SwitchBuilding(buildingType);
            // Only the clicked path reports the swap through ActionReceiver; SwitchBuildingOnline
            // switches without reporting.
            EventManager.Instance.ActionReceiver.PlayerSwappingTab((int)buildingType, Type);
        }

        public void SwitchBuilding(BuildingType buildingType)
        {
            // Selection is cleared before the screen is hidden and the target building opens.
            InputOverlord.Instance.SetSelectedGameObject(null);
            gameObject.SetActive(false);
            BuildingManager.GetBuildingMenu(buildingType).OpenBuilding(_player);
        }

        public void SwitchBuildingOnline(BuildingType buildingType)
        {
            SwitchBuilding(buildingType);
        }

        public abstract void ToggleTutorial(bool isEnabling);
    }
}
