using Maps;
using Types;
using UnityEngine;

namespace Buildings
{
    /// <summary>
    /// The clickable square of a building on the map (tag "Building").
    /// </summary>
    public class BuildingSquare : MonoBehaviour
    {
        [SerializeField] private BuildingType _type;
        [SerializeField] private string _nameKey;
        [SerializeField] private BuildingNode _exit;

        [SerializeField] private BuildingSquare _nextBuildingUp;
        [SerializeField] private BuildingSquare _nextBuildingDown;
        [SerializeField] private BuildingSquare _nextBuildingLeft;
        [SerializeField] private BuildingSquare _nextBuildingRight;

        [SerializeField] private GameObject _highlight;
        [SerializeField] private GameObject _actionHighlight;

        public BuildingType Type => _type;
        public string NameKey => _nameKey;
        public BuildingNode Exit => _exit;

        public BuildingSquare NextBuildingUp => _nextBuildingUp;
        public BuildingSquare NextBuildingDown => _nextBuildingDown;
        public BuildingSquare NextBuildingLeft => _nextBuildingLeft;
        public BuildingSquare NextBuildingRight => _nextBuildingRight;

        private void Start()
        {
            SetHighlighted(false);
        }

        public void SetHighlighted(bool highlighted)
        {
            _highlight.SetActive(highlighted);
            _actionHighlight.SetActive(false);
        }

        // The player chose this building: it is the destination of the walk
        public void SetAction()
        {
            _highlight.SetActive(false);
            _actionHighlight.SetActive(true);
        }
    }
}
