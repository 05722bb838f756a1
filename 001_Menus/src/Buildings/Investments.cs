/*
 * Runs the investment screen: a chart of up to seven weekly price pylons for the selected
 * investment, plus buying. Awake gives each investment button its index and a back reference, and
 * caches the pylon images. OnInvestmentSelect stores the selection, highlights its button and
 * redraws the chart. Every investment button's click buys whatever _selectedInvestment holds at
 * that moment. Next/PrevInvestment cycle the input focus with wrap-around, and the online path
 * replays a purchase, selecting the matching button first.
 */
using System.Collections.Generic;
using DG.Tweening;
using Events;
using I2.Loc;
using Inputs;
using Investments;
using Items;
using Level;
using Network;
using Types;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Buildings
{
    public class Investments : WorkBuilding
    {
        /// <summary>
        /// Anchored Y values: disabled pylons drop to -187, and active ones span from -143.5 (at
        /// base price) up to -143.5 + 133.21 = -10.29 (at the price cap).
        /// </summary>
        private const float PylonDisabled = -187f;
        private const float PylonLowest = -143.5f;
        private const float PylonHeight = 133.21f;

        [SerializeField] private Button _goToBankButton;
        [SerializeField] private Button _buyButton;

        [SerializeField] private Localize _investmentHeader;

        [SerializeField] private Sprite _newPylon;
        [SerializeField] private Sprite _oldPylon;
        [SerializeField] private Sprite _disabledPylon;
        [SerializeField] private Color _greyColor;

        [SerializeField] private List<InvestmentButton> _investmentButtons;
        [SerializeField] private List<Text> _weekLabels;
        [SerializeField] private List<Text> _pylonLabels;
        [SerializeField] private List<RectTransform> _pylons;
        private InvestmentManager _investmentManager;
        private InvestmentItem _selectedInvestment;
        private int _currentSelectedInvestmentIndex;
        private List<Image> _pylonImages;
        private int _maxProfit, _minProfit;
        /// <summary>
        /// _buyButton is exposed here, but this class wires no listener to it.
        /// </summary>
        public Button BuyButton => _buyButton;
        public List<InvestmentButton> InvestmentButtons => _investmentButtons;

        private void Awake()
        {
            base.Awake();

            _investmentManager = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>()
                .InvestmentManager;
            // Each button's Id is its list index, and OnInvestmentSelect and
            // _currentSelectedInvestmentIndex use that same index.
            for (int i = 0; i < InvestmentButtons.Count; i++)
            {
                InvestmentButtons[i].Id = i;
                InvestmentButtons[i].Investments = this;
            }

            // The image list is parallel to _pylons, so index i of one matches index i of the
            // other.
            _pylonImages = new List<Image>(_pylons.Count);

            foreach (var pylon in _pylons)
            {
                _pylonImages.Add(pylon.GetComponent<Image>());
            }
        }

        private void Start()
        {
            base.Start();
            _exitButton.onClick.AddListener(Exit);
            _goToBankButton.onClick.AddListener(() => OnSwitchBuildingClicked(BuildingType.Bank));

            foreach (var investment in _investmentButtons)
            {
                // Buys _selectedInvestment rather than the clicked button's investment, so the
                // selection must already be set.
                investment.Button.onClick.AddListener(OnBuyButtonClicked);
            }
        }

        /// <summary>
        /// Shows a window of at most seven weeks ending at the current one. Before week 8 it starts
        /// at week 1; after that it starts six weeks back. For example, week 10 gives weeks 4 to 10
        /// (seven pylons), while week 3 gives weeks 1 to 3 and greys out slots 4 to 7. All four UI
        /// lists need at least seven entries.
        /// </summary>
        private void UpdatePylonData(InvestmentItem investment)
        {
            int investmentWeek = _investmentManager.CurrentWeek;
            int firstWeek = investmentWeek < 8
                ? 1
                : investmentWeek - 6;

            int investmentDuration = investmentWeek - firstWeek + 1;
            int basePrice = investment.BasePrice;
            float priceCap = basePrice * 5f;

            // sellPrices[i] is read as the price of week firstWeek + i.
            var sellPrices = _investmentManager.GetInvestmentPrices(investment, firstWeek, investmentWeek);

            for (int i = 0; i < investmentDuration; i++)
            {
                // Prices above five times the base are drawn at the cap, and their label shows the
                // capped value.
                int price = (int) Mathf.Min(sellPrices[i], priceCap);
                _pylonLabels[i].gameObject.SetActive(true);
                _pylonLabels[i].text = $"${price}";
                _weekLabels[i].color = Color.black;

                // Normalizes the price between base and cap. With base 100 and price 300, diff =
                // 200 / 400 = 0.5, so Y = -143.5 + 66.6 ≈ -76.9. A price below base gives a
                // negative diff and puts the pylon under PylonLowest.
                float diff = (price - basePrice) / (priceCap - basePrice);
                float pylonY = (diff * PylonHeight) + PylonLowest;
                _pylons[i].DOAnchorPosY(pylonY, 0.4f);

                // Past weeks get the old sprite and their week number; the last pylon is labelled
                // "Now".
                if (i < investmentDuration - 1)
                {
                    _pylonImages[i].sprite = _oldPylon;
                    _weekLabels[i].text = (i + firstWeek).ToString();
                }
                else
                {
                    _pylonImages[i].sprite = _newPylon;
                    _weekLabels[i].text = "Now";
                }
            }

            // The unused slots up to seven are hidden and greyed, but still numbered with their
            // future weeks.
            for (int i = investmentDuration; i < 7; i++)
            {
                _pylonImages[i].sprite = _disabledPylon;
                _pylonLabels[i].gameObject.SetActive(false);
                _pylons[i].DOAnchorPosY(PylonDisabled, 0.4f);
                _weekLabels[i].color = _greyColor;
                _weekLabels[i].text = (i + firstWeek).ToString();
            }
        }

        private void OnBuyButtonClicked()
        {
            var result = EventManager.Instance.PlayerInvesting(_selectedInvestment);
            BuyingInvestment(result.Successful, result.Type);
        }

        private void BuyingInvestment(bool successful, GameEventType eventType)
        {
            if (successful)
            {
                TriggerActionAnimation();
                ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "buy"));
                // The checkmark goes on the button at _currentSelectedInvestmentIndex, which
                // OnInvestmentSelect, NextInvestment and PrevInvestment all set.
                InvestmentButtons[_currentSelectedInvestmentIndex].Checkmark.gameObject.SetActive(true);
            }
            else
            {
                TriggerTalkAnimation();
                // Only NotEnoughCash gets its own message; every other failure gets the building's
                // "no" line.
                if (eventType == GameEventType.NotEnoughCash)
                {
                    ShowTalkBubble(MessageManager.Instance.GetMessage(eventType));
                    return;
                }

                ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "no"));
            }
        }

        /// <summary>
        /// Applies a purchase decided over the network, with the received cash value, only on
        /// success. The matching button is selected before BuyingInvestment so the checkmark index
        /// points at it. If no button matches, the previous index is kept.
        /// </summary>
        public void BuyingInvestmentOnline(InvestmentItem item, int cash, bool success, GameEventType eventType)
        {
            if (success)
            {
                EventManager.Instance.PlayerInvesting(item, cash);
            }

            foreach (var investmentButton in _investmentButtons)
            {
                if (item.Id == investmentButton.Investment.Id)
                {
                    investmentButton.ButtonEffects.TriggerClickEffect();
                    OnInvestmentSelect(investmentButton.Id);
                    break;
                }
            }

            BuyingInvestment(success, eventType);
            NetworkManager.Instance.Realtime.FinishedAction();
        }

        public void OnInvestmentSelect(int investmentIndex)
        {
            var investmentButton = _investmentButtons[investmentIndex];
            var investment = investmentButton.Investment;

            _currentSelectedInvestmentIndex = investmentIndex;
            _selectedInvestment = investment;
            _investmentHeader.Term = _selectedInvestment.Name;

            // Every button is dimmed to 75% alpha with its default sprite before the selected one
            // is restored.
            foreach (var inv in InvestmentButtons)
            {
                inv.Image.color = new Color(1f, 1f, 1f, 0.75f);
                inv.Image.sprite = inv.DefaultSprite;
            }

            investmentButton.Image.color = new Color(1f, 1f, 1f, 1f);
            // The button's disabled sprite serves as the selected look.
            investmentButton.Image.sprite = investmentButton.Button.spriteState.disabledSprite;

            UpdatePylonData(investment);
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // The chart starts on the first investment, even without a selection.
            UpdatePylonData(_investmentButtons[0].Investment);
            for (int i = 0; i < InvestmentButtons.Count; i++)
            {
                bool hasInvestment = _player.PlayerInvestments.HasInvestment(InvestmentButtons[i].Investment.Id);
                InvestmentButtons[i].Checkmark.gameObject.SetActive(hasInvestment);
            }

            // Only with a mouse is investment 0 fully selected. Otherwise _selectedInvestment
            // keeps its previous value.
            if (InputOverlord.MouseEnabled)
            {
                OnInvestmentSelect(0);
            }
        }

        public void NextInvestment()
        {
            // Wraps around: with four buttons, index 3 moves to 0. This moves input focus only and
            // leaves _selectedInvestment unchanged.
            _currentSelectedInvestmentIndex = _currentSelectedInvestmentIndex == _investmentButtons.Count - 1
                ? 0
                : _currentSelectedInvestmentIndex + 1;
            InputOverlord.Instance.SetSelectedGameObject(InvestmentButtons[_currentSelectedInvestmentIndex].gameObject);
        }

        public void PrevInvestment()
        {
            // Wraps backward: index 0 moves to the last button.
            _currentSelectedInvestmentIndex = _currentSelectedInvestmentIndex == 0
                ? _investmentButtons.Count - 1
                : _currentSelectedInvestmentIndex - 1;
            InputOverlord.Instance.SetSelectedGameObject(InvestmentButtons[_currentSelectedInvestmentIndex].gameObject);
        }

        /// <summary>
        /// Finds the button by investment id and returns null if none matches.
        /// </summary>
        public Button GetSelectedButton()
        {
            foreach (var investmentButton in InvestmentButtons)
            {
                if (investmentButton.Investment.Id == _selectedInvestment.Id)
                {
                    return investmentButton.Button;
                }
            }

            return null;
        }
    }
}
