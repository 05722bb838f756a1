// Stand-in for UnityEngine.EventSystems.EventSystem: the current selection, with OnDeselect/OnSelect sent on a change.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _eventSystems = new List<EventSystem>();
        private GameObject _currentSelected;
        private bool _selectionGuard;

        public static EventSystem current => _eventSystems.Count > 0 ? _eventSystems[0] : null;

        public bool sendNavigationEvents { get; set; } = true;

        public GameObject currentSelectedGameObject => _currentSelected;

        internal bool AlreadySelecting => _selectionGuard;

        public void SetSelectedGameObject(GameObject selected)
        {
            if (_selectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            _selectionGuard = true;
            if (selected != _currentSelected)
            {
                var eventData = new BaseEventData(this);
                ExecuteEvents.Execute(_currentSelected, eventData, ExecuteEvents.deselectHandler);
                _currentSelected = selected;
                ExecuteEvents.Execute(_currentSelected, eventData, ExecuteEvents.selectHandler);
            }
            _selectionGuard = false;
        }

        private void OnEnable()
        {
            _eventSystems.Add(this);
        }

        private void OnDisable()
        {
            _eventSystems.Remove(this);
        }
    }
}
