/*
 * Highlights buildings under the mouse and starts a move when the player clicks. FixedUpdate
 * raycasts only after the mouse has moved, highlights a newly hovered Building-tagged collider,
 * and clears highlights when nothing is hit. Update turns a left click into a PlayerMoving event
 * for whichever building BuildingManager reports as selected. SetSelectBuildings switches both
 * behaviours on or off together.
 */
using Buildings;
using Events;
using UnityEngine;

namespace Level
{
    public class LevelMouseController : MonoBehaviour
    {
        private bool _buildingSelectionOn = true;

        private LevelManager _levelManager;
        private Camera _mainCamera;
        private Vector3 _lastMousePosition;
        private Transform _lastObjectHit;

        private void Awake()
        {
            _mainCamera = Camera.main;
            _levelManager = GetComponent<LevelManager>();
        }

        // Update is called once per frame
        private void Update()
        {
            // Nothing happens on a click if BuildingManager has no selected building.
            if (_buildingSelectionOn)
                if (Input.GetMouseButtonDown(0))
                    if (_levelManager.BuildingManager.CurrentSelectedBuilding)
                    {
                        var building = _levelManager.BuildingManager.CurrentSelectedBuilding;
                        EventManager.Instance.PlayerMoving(building.Type);
                    }
        }

        private void FixedUpdate()
        {
            if (_buildingSelectionOn) SelectBuildingsUpdate();
        }

        private void SelectBuildingsUpdate()
        {
            // Skips the raycast while the mouse is still. The position is stored on every call,
            // below.
            if (_lastMousePosition != Input.mousePosition)
            {
                var rayOrigin = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
                // A zero direction makes this a point test: it finds the 2D collider under the
                // cursor's world position.
                var hit = Physics2D.Raycast(rayOrigin, Vector2.zero);

                if (hit)
                {
                    var objectHit = hit.transform;

                    // Highlights only when the hovered object changes. Hovering a non-building
                    // still updates `_lastObjectHit` but does not clear the highlight.
                    if (_lastObjectHit != objectHit && objectHit.CompareTag("Building"))
                        _levelManager.BuildingManager.HighlightBuilding(objectHit.GetComponent<BuildingSquare>());

                    _lastObjectHit = objectHit;
                }
                else
                {
                    // No collision deselect current building.
                    _levelManager.BuildingManager.DeHighlightBuildings();
                    _lastObjectHit = null;
                }
            }

            _lastMousePosition = Input.mousePosition;
        }

        public void SetSelectBuildings(bool value)
        {
            _buildingSelectionOn = value;
        }
    }
}
