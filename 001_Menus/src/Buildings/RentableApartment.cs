/*
 * Runs the screen for switching apartments. It always offers the apartment type the player does
 * not live in and shows that type's image and rent. On a successful rent it closes itself, opens
 * the new apartment's building menu and pays any outstanding rent. Local clicks and RentOnline
 * replays share Rent for the feedback, and OnEnter stores the target type for OnRentButtonClicked
 * to use.
 */
using DG.Tweening;
using Events;
using Items;
using Level;
using Network;
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Buildings
{
    public class RentableApartment : Building
    {
        [SerializeField] private Button _rentButton = default;
        [SerializeField] private Image _apartmentImage = default;
        [SerializeField] private Sprite _crappyApartment = default;
        [SerializeField] private Sprite _fancyApartment = default;
        [SerializeField] private Text _rentPrice = default;
        /// <summary>
        /// Apartment type offered on this visit, set in OnEnter: a shitty current apartment offers
        /// the fancy one, and any other current type offers the shitty one.
        /// </summary>
        private BuildingType _buildingType;
        public Button RentButton => _rentButton;
        private void Start()
        {
            _exitButton.onClick.AddListener(Exit);
            RentButton.onClick.AddListener(OnRentButtonClicked);
            base.Start();
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            if (_player.CurrentApartment.BuildingType == BuildingType.PlayerShittyApartment)
            {
                _apartmentImage.sprite = _fancyApartment;
                _buildingType = BuildingType.PlayerFancyApartment;
            }
            else
            {
                _apartmentImage.sprite = _crappyApartment;
                _buildingType = BuildingType.PlayerShittyApartment;
            }

            _talkBubble.SetActive(false);
            Apartment apartment = BuildingManager.GetApartment(_buildingType);
            // The rent is shown with a leading dollar sign, so a rent of 150 reads "$150".
            _rentPrice.text = "$" + apartment.Rent;
            gameObject.SetActive(true);
        }

        public override void ToggleTutorial(bool isEnabling)
        {
        }

        private void OnRentButtonClicked()
        {
            Apartment apartment = BuildingManager.GetApartment(_buildingType);
            GameEvent gameEvent = EventManager.Instance.PlayerRentingApartment(apartment);
            Rent(gameEvent.Successful, gameEvent.Type);
        }

        private void Rent(bool successful, GameEventType eventType)
        {
            // The button dips to local y 19 over 0.1 s, then returns to y 39.
            Tweener moveBackAnimation =
                    _rentButton.transform.DOLocalMoveY(19, 0.1f).SetEase(Ease.Linear);
            moveBackAnimation.OnComplete(() =>
            {
                _rentButton.transform.DOLocalMoveY(39, 0.1f);
            });
            if (successful)
            {
                gameObject.SetActive(false);
                BuildingManager.GetBuildingMenu(_buildingType).OpenBuilding(_player);

                // Any rent still due is paid right after moving in, and a due amount of 0 or less
                // skips payment.
                if (_player.Rent.DueRent > 0)
                {
                    _player.Rent.PayRent();
                }

                return;
            }

            ShowTalkBubble(MessageManager.Instance.GetMessage(eventType), true);
        }

        /// <summary>
        /// Replays a remote rent. State only changes when the rent succeeded, using the received
        /// type, rent and time cost; the shared feedback then runs and the realtime session is told
        /// the action is finished.
        /// </summary>
        public void RentOnline(BuildingType buildingType, int rent, int timeCost, bool successful,
                               GameEventType eventType)
        {
            if (successful)
            {
                Apartment apartment = BuildingManager.GetApartment(buildingType);
                EventManager.Instance.PlayerRentingApartment(apartment, rent, timeCost);
            }

            Rent(successful, eventType);

            NetworkManager.Instance.Realtime.FinishedAction();
        }
    }
}
