using System.Collections;
using System.Collections.Generic;
using Items;
using Level;
using Players;
using Types;
using UnityEngine;

namespace Buildings
{
    /// <summary>
    /// Knows the building squares on the map and the building menus: which square is highlighted,
    /// which menu is open, and opens and closes the menus for the current player.
    /// </summary>
    public class BuildingManager : MonoBehaviour
    {
        private const float OutOfTimeExitDelay = 1.5f;

        [SerializeField] private List<Building> _buildingMenus;
        [SerializeField] private List<BuildingSquare> _buildingSquares;
        [SerializeField] private List<Apartment> _apartments;

        private LevelManager _levelManager;
        private BuildingSquare _lastSelectedBuilding;

        public Building CurrentOpenBuildingMenu { get; set; }
        public BuildingSquare CurrentSelectedBuilding { get; private set; }

        public PlayerHousing PlayerHousingMenu => GetMenu<PlayerHousing>();
        public Bank BankMenu => GetMenu<Bank>();
        public RentableApartment RentableApartmentMenu => GetMenu<RentableApartment>();
        public GovernmentBuilding GovernmentMenu => GetMenu<GovernmentBuilding>();
        public Gym GymMenu => GetMenu<Gym>();
        public Market MarketMenu => GetMenu<Market>();
        public Cluckers FastFoodMenu => GetMenu<Cluckers>();
        public Culture CultureMenu => GetMenu<Culture>();
        public Clothing ClothingMenu => GetMenu<Clothing>();
        public ApplianceStore ApplianceStoreMenu => GetMenu<ApplianceStore>();

        private void Awake()
        {
            _levelManager = GetComponent<LevelManager>();
        }

        public BuildingSquare GetBuilding(BuildingType type)
        {
            return _buildingSquares.Find(square => square.Type == type);
        }

        public Apartment GetApartment(BuildingType type)
        {
            return _apartments.Find(apartment => apartment.BuildingType == type);
        }

        /// <summary>
        /// The menu of a building. An apartment opens the current player's home if they live there,
        /// otherwise the offer to rent it.
        /// </summary>
        public Building GetBuildingMenu(BuildingType type)
        {
            if (GetApartment(type) != null)
            {
                if (_levelManager.PlayerManager.CurrentPlayer.CurrentApartment.BuildingType == type)
                {
                    return PlayerHousingMenu;
                }

                return RentableApartmentMenu;
            }

            return _buildingMenus.Find(menu => menu.Type == type);
        }

        public void ShowBuildingMenu(BuildingType type)
        {
            GetBuildingMenu(type).OpenBuilding(_levelManager.PlayerManager.CurrentPlayer);
        }

        public void ExitCurrentBuilding()
        {
            if (CurrentOpenBuildingMenu)
            {
                CurrentOpenBuildingMenu.Exit();
            }
        }

        public void ShowEasterEgg(BuildingType type)
        {
            PlayerHousingMenu.ShowEasterEgg(type, true);
        }

        public void OnPlayerEnteredBuilding(Building building)
        {
            CurrentOpenBuildingMenu = building;
            DeHighlightBuildings();
            _levelManager.InputOverlord.SetGameMode(InputGameMode.Building);
        }

        public void OnPlayerLeftBuilding()
        {
            Player player = _levelManager.PlayerManager.CurrentPlayer;

            if (player.IsMe && CurrentOpenBuildingMenu)
            {
                _levelManager.EventManager.ActionReceiver.PlayerClosedBuilding(CurrentOpenBuildingMenu.Type);
            }

            // The peer of an online player handles their time running out
            if (player.IsMe || !player.IsHuman)
            {
                StartCoroutine(_levelManager.EventManager.CloseBuildingMenuAfterDelay());
            }
        }

        /// <summary>
        /// Closes the open building shortly after the player's time ran out in it (the turn passes when it closes).
        /// </summary>
        public void OnPlayerRanOutOfTime(Player player)
        {
            if (player.IsHuman && player.IsMe)
            {
                StartCoroutine(ExitWhenOutOfTime(player));
            }
        }

        private IEnumerator ExitWhenOutOfTime(Player player)
        {
            yield return new WaitForSeconds(OutOfTimeExitDelay);

            if (player == _levelManager.PlayerManager.CurrentPlayer && player.OutOfTime)
            {
                ExitCurrentBuilding();
            }
        }

        public void HighlightBuilding(BuildingSquare square)
        {
            if (!square || square == CurrentSelectedBuilding)
            {
                return;
            }

            DeHighlightBuildings();
            square.SetHighlighted(true);
            CurrentSelectedBuilding = square;
            _lastSelectedBuilding = square;

            if (_levelManager.PlayerManager.CurrentPlayer.IsMe)
            {
                _levelManager.EventManager.ActionReceiver.PlayerHighlightingBuilding(square.Type);
            }
        }

        public void DeHighlightBuildings()
        {
            foreach (BuildingSquare square in _buildingSquares)
            {
                square.SetHighlighted(false);
            }

            CurrentSelectedBuilding = null;
        }

        public void HighLightLastBuilding()
        {
            HighlightBuilding(GetLastSelectedSquare());
        }

        /// <summary>
        /// The highlighted square, or the last one highlighted, or the square where the current player stands.
        /// </summary>
        public BuildingSquare GetSelectedSquare()
        {
            return CurrentSelectedBuilding ? CurrentSelectedBuilding : GetLastSelectedSquare();
        }

        private BuildingSquare GetLastSelectedSquare()
        {
            if (_lastSelectedBuilding)
            {
                return _lastSelectedBuilding;
            }

            return GetBuilding(_levelManager.PlayerManager.CurrentPlayer.CurrentLocation);
        }

        private T GetMenu<T>() where T : Building
        {
            return (T) _buildingMenus.Find(menu => menu is T);
        }
    }
}
