using System.Collections.Generic;
using Buildings;
using Game;
using Level;
using Network;
using Sirenix.Utilities;
using Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Tutorial
{
    public class TutorialManager : MonoBehaviour
    {
        public static TutorialManager Instance;

        public static bool ShowTutorials;

        public static bool IsShowingTutorial;

        [HideInInspector] public Dictionary<BuildingType, bool> HasShownTutorial = new Dictionary<BuildingType, bool>(15);

        public GameObject AppliancesTutorial;
        public GameObject BankTutorial;
        public GameObject CluckersTutorial;
        public GameObject CultureTutorial;
        public GameObject GovernmentTutorial;
        public GameObject GymTutorial;
        public GameObject HousingTutorial;
        public GameObject InvestmentTutorial;
        public GameObject MallTutorial;
        public GameObject MarketTutorial;
        public GameObject StartupTutorial;
        public GameObject RentableApartmentTutorial;
        public GameObject UniversityTutorial;
        public GameObject MapTutorial;

        public GameObject ClickOverlay;

        private LevelManager _levelManager;

        public LevelManager Manager
        {
            set { _levelManager = value; }
        }

        private void Awake()
        {
            if (GameManager.IsOnline)
            {
                ShowTutorials = false;
            }
            else
            {
                ShowTutorials = PlayerPrefs.GetInt("Tutorial", 1) == 1 && Settings.CurrentSettings.Instance.EnableTutorial;
            }

            Instance = this;
        }

        public void OverlayClicked()
        {
            _levelManager.InputOverlord.RevertToPreviousGameMode();
            var building = _levelManager.BuildingManager.CurrentOpenBuildingMenu;
            ToggleTutorial(building == null ? BuildingType.InformationBooth : building.Type, false);
        }

        public static void ShowTutorial(BuildingType type)
        {
            if (Instance.HasShownTutorial.ContainsKey(type))
            {
                return;
            }

            Instance._levelManager.InputOverlord.SetGameMode(InputGameMode.Tutorial);
            Instance.ToggleTutorial(type, true);
            Instance.HasShownTutorial[type] = true;
        }

        public void ToggleTutorial(BuildingType type, bool show)
        {
            IsShowingTutorial = show;
            _levelManager.InputOverlord.EventSystem.sendNavigationEvents = !show;

            var building = _levelManager.BuildingManager.CurrentOpenBuildingMenu;

            if (building)
            {
                building.ToggleTutorial(show);
            }

            ClickOverlay.SetActive(show);

            switch (type)
            {
                case BuildingType.Appliances:
                    AppliancesTutorial.SetActive(show);
                    break;
                case BuildingType.Bank:
                    BankTutorial.SetActive(show);
                    break;
                case BuildingType.Mall:
                    MallTutorial.SetActive(show);
                    break;
                case BuildingType.Cluckers:
                    CluckersTutorial.SetActive(show);
                    break;
                case BuildingType.GovernmentSellNRent:
                    GovernmentTutorial.SetActive(show);
                    break;
                case BuildingType.Gym:
                    GymTutorial.SetActive(show);
                    break;
                case BuildingType.Investment:
                    InvestmentTutorial.SetActive(show);
                    break;
                case BuildingType.Housing:
                    HousingTutorial.SetActive(show);
                    break;
                case BuildingType.Market:
                    MarketTutorial.SetActive(show);
                    break;
                case BuildingType.SleepLocation:
                    RentableApartmentTutorial.SetActive(show);
                    break;
                case BuildingType.Startups:
                    StartupTutorial.SetActive(show);
                    break;
                case BuildingType.University:
                    UniversityTutorial.SetActive(show);
                    break;
                case BuildingType.Culture:
                    CultureTutorial.SetActive(show);
                    break;
                default:
                    MapTutorial.SetActive(show);
                    break;
            }
        }
    }
}
