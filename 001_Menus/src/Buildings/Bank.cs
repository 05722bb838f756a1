/*
 * Runs the bank screen for the player inside, covering deposits, withdrawals, taking and repaying
 * a loan, and paying rent. Each click handler asks EventManager to apply the action. It then
 * passes the returned success flag and event type to a shared result method, which refreshes the
 * screen through Reload and shows an animation and a talk bubble. The Online variants apply the
 * action with a given amount and time cost only on success and reuse the same result method. They
 * then play the matching button's click effect and report FinishedAction. Reload relies on colour
 * blocks cached in Awake.
 */
using System;
using AI;
using DG.Tweening;
using Events;
using I2.Loc;
using Inputs;
using Level;
using Network;
using Players;
using Tutorial;
using Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Buildings
{
    public class Bank : WorkBuilding
    {
        /// <summary>
        /// Groups the two rent envelope views with their button and labels; serializable so Unity
        /// can fill it in the Inspector as one field.
        /// </summary>
        [Serializable]
        public class RentEnvelope
        {
            public GameObject OpenEnvelope;
            public GameObject ClosedEnvelope;
            public Button PayRentButton;
            public Text DueRentLabel;
            public Text OwedRentLabel;

            /// <summary>
            /// Shows at most one envelope. When isOpen, the open envelope appears only if dueValue
            /// is positive; otherwise the closed one appears only if owedValue is positive. A label
            /// is rewritten only when its envelope is shown, so a hidden envelope keeps its last
            /// text. Example: (false, 0, 150) hides the open envelope and shows the closed one
            /// reading $150.
            /// </summary>
            public void SetEnvelopeStatus(bool isOpen, int dueValue, int owedValue)
            {
                if (isOpen)
                {
                    if (dueValue > 0)
                    {
                        DueRentLabel.text = "$" + dueValue;

                        OpenEnvelope.SetActive(true);
                    }
                    else
                    {
                        OpenEnvelope.SetActive(false);
                    }

                    ClosedEnvelope.SetActive(false);
                }
                else
                {
                    if (owedValue > 0)
                    {
                        OwedRentLabel.text = "$" + owedValue;

                        ClosedEnvelope.SetActive(true);
                    }
                    else
                    {
                        ClosedEnvelope.SetActive(false);
                    }

                    OpenEnvelope.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The deposit, withdraw and pay-loan arrays are indexed 0, 1 and 2 for the 100, 500 and
        /// whole-amount actions in Start, Reload and the button lookups, so each needs at least
        /// three entries.
        /// </summary>
        [SerializeField] private BuildingButton.BankButton[] _depositButtons;
        [SerializeField] private BuildingButton.BankButton[] _withdrawButtons;
        [SerializeField] private BuildingButton.BankButton _loanButton;
        [SerializeField] private BuildingButton.BankButton[] _payLoanButtons;
        [SerializeField] private RentEnvelope _rentEnvelope;
        [SerializeField] private Button _seeBrokerButton;

        [SerializeField] private Text _currentRentValue;
        [SerializeField] private Text _balanceValue;
        [SerializeField] private Text _debtValue;

        [SerializeField] private Image _balanceImage;
        [SerializeField] private Image _debtImage;
        /// <summary>
        /// Ordered by amount; Reload picks index ceil(amount / 500), clamped to the last sprite.
        /// </summary>
        [SerializeField] private Sprite[] _moneySprites;

        /// <summary>
        /// Per-button caches filled in Awake: the child Text and the button's own ColorBlock, so
        /// Reload can switch a button back from the grey block to its original colours.
        /// </summary>
        private Text[] _depositButtonTexts;
        private ColorBlock[] _depositButtonColorBlocks;
        private Text[] _withdrawButtonTexts;
        private ColorBlock[] _withdrawButtonColorBlocks;
        private Text _loanButtonText;
        private ColorBlock _loanButtonColorBlock;
        private Text[] _payLoanButtonTexts;
        private ColorBlock[] _payLoanButtonColorBlocks;

        public RentEnvelope GetRentEnvelope => _rentEnvelope;

        /// <summary>
        /// Grey colours that Reload assigns to buttons whose action can't apply right now; only the
        /// look changes, the click listeners stay wired.
        /// </summary>
        private ColorBlock _buttonOffColorBlock;

        private int _maxLoan;
        private int _loanDivider;
        /// <summary>
        /// Loan amount offered on the current visit; set by Reload, shown on the loan button and
        /// read by OnGetLoanClicked.
        /// </summary>
        private int _loanValue;

        private void Awake()
        {
            // Building.Awake is not virtual, so this hiding method must call it or BuildingManager
            // and the talk bubble text stay unset.
            base.Awake();

            // Members not set here, such as the disabled and selected colours and the fade
            // duration, keep zero values; colorMultiplier is set explicitly because it would
            // otherwise be zero too.
            _buttonOffColorBlock = new ColorBlock
            {
                normalColor = new Color(0.84f, 0.84f, 0.84f, 1.0f),
                highlightedColor = new Color(0.77f, 0.77f, 0.77f, 1.0f),
                pressedColor = new Color(0.50f, 0.50f, 0.50f, 1.0f),
                colorMultiplier = 1f
            };

            _depositButtonTexts = new Text[_depositButtons.Length];
            _withdrawButtonTexts = new Text[_withdrawButtons.Length];
            _payLoanButtonTexts = new Text[_payLoanButtons.Length];

            _depositButtonColorBlocks = new ColorBlock[_depositButtons.Length];
            _withdrawButtonColorBlocks = new ColorBlock[_withdrawButtons.Length];
            _payLoanButtonColorBlocks = new ColorBlock[_payLoanButtons.Length];

            // Copies the Inspector colours before Reload can replace them with the grey block;
            // caching any later could capture grey instead of the original.
            for (int i = 0; i < _depositButtons.Length; i++)
            {
                _depositButtonTexts[i] = _depositButtons[i].GetComponentInChildren<Text>();
                _depositButtonColorBlocks[i] = _depositButtons[i].Button.colors;
            }

            for (int i = 0; i < _withdrawButtonTexts.Length; i++)
            {
                _withdrawButtonTexts[i] = _withdrawButtons[i].GetComponentInChildren<Text>();
                _withdrawButtonColorBlocks[i] = _withdrawButtons[i].Button.colors;
            }

            for (int i = 0; i < _payLoanButtonTexts.Length; i++)
            {
                _payLoanButtonTexts[i] = _payLoanButtons[i].GetComponentInChildren<Text>();
                _payLoanButtonColorBlocks[i] = _payLoanButtons[i].Button.colors;
            }

            _loanButtonText = _loanButton.GetComponentInChildren<Text>();
            _loanButtonColorBlock = _loanButton.Button.colors;
        }

        private void Start()
        {
            // Building.Start resolves the player if none was set and runs OnEnter, so the first
            // Reload happens before the listeners below are added.
            base.Start();

            _seeBrokerButton.onClick.AddListener(() => OnSwitchBuildingClicked(BuildingType.Broker));
            _exitButton.onClick.AddListener(Exit);
            _rentEnvelope.PayRentButton.onClick.AddListener(OnPayRentButtonClicked);

            // The third button of each row reads the wallet, the deposit or the debt at click time
            // through its lambda, not when the listener is added.
            _depositButtons[0].Button.onClick.AddListener(() => OnDepositClicked(100));
            _depositButtons[1].Button.onClick.AddListener(() => OnDepositClicked(500));
            _depositButtons[2].Button.onClick.AddListener(() => OnDepositClicked(_player.Wallet.Funds));

            _withdrawButtons[0].Button.onClick.AddListener(() => OnWithdrawClicked(100));
            _withdrawButtons[1].Button.onClick.AddListener(() => OnWithdrawClicked(500));
            _withdrawButtons[2].Button.onClick.AddListener(() => OnWithdrawClicked(_player.BankDeposit));

            _loanButton.Button.onClick.AddListener(() => OnGetLoanClicked());

            _payLoanButtons[0].Button.onClick.AddListener(() => OnPayLoanClicked(100));
            _payLoanButtons[1].Button.onClick.AddListener(() => OnPayLoanClicked(500));
            _payLoanButtons[2].Button.onClick.AddListener(() => OnPayLoanClicked(_player.LoanDept));
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // Refreshes on every entry, so offer, balances and envelope match the player who just
            // entered.
            Reload();
        }

        /// <summary>
        /// Recomputes the offered loan, then redraws balance and debt images and labels, button
        /// colours and the rent envelope from the current player.
        /// </summary>
        private void Reload()
        {
            if (_player.IsHuman)
            {
                _loanValue = CalculateCreditScore();
            }
            else
            {
                // An AI player may have a loan amount preset in AiDirector; a positive value is
                // used once and reset to -1, so the next visit falls back to the credit score.
                if (AiDirector.Instance.LoanValue > 0)
                {
                    _loanValue = AiDirector.Instance.LoanValue;
                    AiDirector.Instance.LoanValue = -1;
                }
                else
                {
                    _loanValue = CalculateCreditScore();
                }
            }

            // Example with at least four sprites: a deposit of 1200 gives ceil(2.4) = 3, so index
            // 3; zero gives index 0, and amounts past the last sprite show the last one.
            int balanceSprite = (int) Mathf.Clamp(Mathf.Ceil(_player.BankDeposit / 500f), 0, _moneySprites.Length - 1);
            _balanceImage.sprite = _moneySprites[balanceSprite];

            int debtSprite = (int) Mathf.Clamp(Mathf.Ceil(_player.LoanDept / 500f), 0, _moneySprites.Length - 1);
            _debtImage.sprite = _moneySprites[debtSprite];

            // Zero amounts show an empty label rather than $0.
            _balanceValue.text = _player.BankDeposit == 0 ? "" : "$" + _player.BankDeposit;
            _debtValue.text = _player.LoanDept == 0 ? "" : "$" + _player.LoanDept;

            // All deposit buttons grey out together when the wallet is empty, and all withdraw
            // buttons when nothing is deposited.
            _depositButtons[0].Button.colors = _player.Wallet.Funds == 0 ? _buttonOffColorBlock : _depositButtonColorBlocks[0];
            _depositButtons[1].Button.colors = _player.Wallet.Funds == 0 ? _buttonOffColorBlock : _depositButtonColorBlocks[1];
            _depositButtons[2].Button.colors = _player.Wallet.Funds == 0 ? _buttonOffColorBlock : _depositButtonColorBlocks[2];

            _withdrawButtons[0].Button.colors = _player.BankDeposit == 0 ? _buttonOffColorBlock : _withdrawButtonColorBlocks[0];
            _withdrawButtons[1].Button.colors = _player.BankDeposit == 0 ? _buttonOffColorBlock : _withdrawButtonColorBlocks[1];
            _withdrawButtons[2].Button.colors = _player.BankDeposit == 0 ? _buttonOffColorBlock : _withdrawButtonColorBlocks[2];

            _loanButtonText.text = "$" + _loanValue;
            // A zero offer, as when a loan is already open, greys the loan button.
            _loanButton.Button.colors = _loanValue == 0 ? _buttonOffColorBlock : _loanButtonColorBlock;

            // Each repay button greys when the wallet can't cover its step or there is no debt.
            // Example: funds 300 and debt 400 leave the 100 button normal and grey both the 500
            // and the full-debt buttons.
            _payLoanButtons[0].Button.colors = _player.Wallet.Funds < 100 || _player.LoanDept == 0 ? _buttonOffColorBlock : _payLoanButtonColorBlocks[0];
            _payLoanButtons[1].Button.colors = _player.Wallet.Funds < 500 || _player.LoanDept == 0 ? _buttonOffColorBlock : _payLoanButtonColorBlocks[1];
            _payLoanButtons[2].Button.colors = _player.Wallet.Funds < _player.LoanDept || _player.LoanDept == 0 ? _buttonOffColorBlock : _payLoanButtonColorBlocks[2];

            // Skipped while a tutorial is showing, so the sample envelope set by ToggleTutorial
            // stays visible.
            if (!TutorialManager.IsShowingTutorial)
            {
                _rentEnvelope.SetEnvelopeStatus(_player.Rent.IsDue(), _player.Rent.DueRent, _player.Rent.OwedRent);
            }
        }

        /// <summary>
        /// Returns 0 while any loan is outstanding. Net worth is wallet plus deposit minus owed and
        /// due rent. Below 500 it is replaced by 1000 when the job salary times 128 exceeds 1700;
        /// otherwise the offer is 0. Nonzero results run from 200 to 2500 in steps of 100.
        /// </summary>
        private int CalculateCreditScore()
        {
            if (_player.LoanDept > 0) return 0;

            int unpaidRent = _player.Rent.OwedRent + _player.Rent.DueRent;
            int balance = _player.Wallet.Funds + _player.BankDeposit - unpaidRent;

            if (balance < 500)
            {
                var salary = _player.CurrentJob.Salary * 128;

                if (salary > 1700)
                {
                    balance = 1000;
                }
                else
                {
                    return 0;
                }
            }

            // Integer division floors to whole 300s before scaling. For example, 1000 / 300 = 3
            // gives 300, then 400 after the +100; 599 gives 200; 7500 gives 2600, capped to 2500.
            balance = balance / 300 * 100;
            return Mathf.Min(balance + 100, 2500);
        }

        protected override void Work(bool successful, GameEventType eventType)
        {
            // Refreshes the screen once the base Work handling has run.
            base.Work(successful, eventType);
            Reload();
        }

        private void OnDepositClicked(int value)
        {
            // Clamps to the wallet, so asking for 500 with 320 in hand deposits 320. On an empty
            // wallet the event is still sent, with 0, and EventManager decides the outcome.
            value = value > _player.Wallet.Funds ? _player.Wallet.Funds : value;
            var gameEvent = EventManager.Instance.PlayerBankDeposit(value);

            Deposit(gameEvent.Successful, gameEvent.Type);
        }

        /// <summary>
        /// Shared outcome handler for local and online deposits. Success reloads before the
        /// animation and bubble so the figures are current. Failure shows the generic time message,
        /// a bank-specific no-cash line, or a generic refusal.
        /// </summary>
        private void Deposit(bool successful, GameEventType eventType)
        {
            if (successful)
            {
                Reload();

                TriggerActionAnimation();

                ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "deposit"));
            }
            else
            {
                TriggerTalkAnimation();

                if (eventType == GameEventType.NotEnoughTime)
                {
                    ShowTalkBubble(MessageManager.Instance.GetMessage(eventType));
                }
                else if (eventType == GameEventType.NotEnoughCash)
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "cant_deposit"));
                }
                else
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "no"));
                }
            }
        }

        /// <summary>
        /// Applies a deposit whose amount, time cost and outcome are passed in. The EventManager
        /// call runs only on success, and its returned event is ignored in favour of the given flag
        /// and type. The button is found by amount, so a full deposit of exactly 100 or 500 flashes
        /// that fixed-amount button instead of the third one.
        /// </summary>
        public void DepositOnline(int amount, int timeCost, bool successful, GameEventType eventType)
        {
            if (successful)
            {
                EventManager.Instance.PlayerBankDeposit(amount, timeCost);
            }

            Deposit(successful, eventType);
            GetBankAccountButton(amount, true).ButtonEffects.TriggerClickEffect();
            // Reports the action finished only after the screen and button effect have been
            // updated.
            NetworkManager.Instance.Realtime.FinishedAction();
        }

        private void OnWithdrawClicked(int value)
        {
            // Clamps to the current deposit, so withdrawing 500 from 320 withdraws 320.
            value = value > _player.BankDeposit ? _player.BankDeposit : value;
            var gameEvent = EventManager.Instance.PlayerBankWithdraw(value);

            Withdraw(gameEvent.Successful, gameEvent.Type);
        }

        /// <summary>
        /// Same outcome handling as Deposit, with the withdraw message keys.
        /// </summary>
        private void Withdraw(bool successful, GameEventType eventType)
        {
            if (successful)
            {
                Reload();

                TriggerActionAnimation();

                ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "withdraw"));
            }
            else
            {
                TriggerTalkAnimation();

                if (eventType == GameEventType.NotEnoughTime)
                {
                    ShowTalkBubble(MessageManager.Instance.GetMessage(eventType));
                }
                else if (eventType == GameEventType.NotEnoughCash)
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "cant_withdraw"));
                }
                else
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "no"));
                }
            }
        }

        /// <summary>
        /// Online withdrawal, flashing the withdraw-row button chosen by the same 100, 500 or other
        /// mapping.
        /// </summary>
        public void WithdrawOnline(int amount, int timeCost, bool successful, GameEventType eventType)
        {
            if (successful)
            {
                EventManager.Instance.PlayerBankWithdraw(amount, timeCost);
            }

            Withdraw(successful, eventType);
            GetBankAccountButton(amount, false).ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }

        private void OnPayLoanClicked(int value)
        {
            // Repayments above the debt are cut to the debt; with no debt the event is sent with
            // 0.
            value = value > _player.LoanDept ? _player.LoanDept : value;
            var gameEvent = EventManager.Instance.PlayerPayingLoan(value);

            PayLoan(gameEvent.Successful, gameEvent.Type);
        }

        private void PayLoan(bool successful, GameEventType eventType)
        {
            if (successful)
            {
                Reload();

                TriggerActionAnimation();

                ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "pay_loan"));
            }
            else
            {
                TriggerTalkAnimation();

                // NotEnoughCashForLoan also gets the generic message for its event type.
                if (eventType == GameEventType.NotEnoughTime || eventType == GameEventType.NotEnoughCashForLoan)
                {
                    ShowTalkBubble(MessageManager.Instance.GetMessage(eventType));
                }
                else if (eventType == GameEventType.NotEnoughCash)
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "cant_pay_loan"));
                }
                else
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "no"));
                }
            }
        }

        /// <summary>
        /// Online repayment, flashing the repay-row button chosen by amount through
        /// GetBankLoanButton.
        /// </summary>
        public void PayLoanOnline(int amount, int timeCost, bool successful, GameEventType eventType)
        {
            if (successful)
            {
                EventManager.Instance.PlayerPayingLoan(amount, timeCost);
            }

            PayLoan(successful, eventType);
            GetBankLoanButton(amount, true).ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }

        private void OnGetLoanClicked()
        {
            int loanAmount = _loanValue;
            // Adds 10 percent interest, truncated by the int cast: an offer of 2500 records 2750
            // owed, and 200 records 220.
            int loanAmountWithInterest = (int)(loanAmount * 1.1f);

            var gameEvent = EventManager.Instance.PlayerApplyingForLoan(loanAmount, loanAmountWithInterest);

            GetLoan(gameEvent.Successful, gameEvent.Type);
        }

        private void GetLoan(bool successful, GameEventType eventType)
        {
            if (successful)
            {
                Reload();

                TriggerActionAnimation();

                ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "take_loan"));
            }
            else
            {
                TriggerTalkAnimation();

                // An existing loan gets the generic message for its event type rather than a bank
                // line.
                if (eventType == GameEventType.NotEnoughTime || eventType == GameEventType.AlreadyHasLoan)
                {
                    ShowTalkBubble(MessageManager.Instance.GetMessage(eventType));
                }
                else if (eventType == GameEventType.NotEnoughCash)
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "cant_take_loan"));
                }
                else
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "no"));
                }
            }
        }

        /// <summary>
        /// The amount with interest arrives already computed, and the single loan button gets the
        /// click effect whatever the amount.
        /// </summary>
        public void GetLoanOnline(int amount, int amountWithInterest, int timeCost, bool successful, GameEventType eventType)
        {
            if (successful)
            {
                EventManager.Instance.PlayerApplyingForLoan(amount, amountWithInterest, timeCost);
            }

            GetLoan(successful, eventType);
            _loanButton.ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }

        private void OnPayRentButtonClicked()
        {
            // Pays only the due rent; the owed rent shown on the closed envelope is not part of
            // this amount.
            var gameEvent = EventManager.Instance.PlayerPayingRent(_player.Rent.DueRent);
            PayRent(gameEvent.Successful, gameEvent.Type);
        }

        private void PayRent(bool successful, GameEventType eventType)
        {
            if (successful)
            {
                // Rent.PayRent runs before Reload, so the envelope redraw reads the rent state
                // after payment.
                _player.Rent.PayRent();

                // Set directly because Reload never touches this label.
                _currentRentValue.text = "$0";

                TriggerActionAnimation();

                Reload();

                ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "pay_rent"));

                // Puts input selection back on the building's first object after the envelope has
                // been redrawn.
                InputOverlord.Instance.SetSelectedGameObject(_firstSelectedObject);
            }
            else
            {
                TriggerTalkAnimation();

                if (eventType == GameEventType.NotEnoughTime)
                {
                    ShowTalkBubble(MessageManager.Instance.GetMessage(eventType));
                }
                else if (eventType == GameEventType.NotEnoughCash)
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "cant_pay_rent"));
                }
                else
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "no"));
                }
            }
        }

        /// <summary>
        /// Unlike the other online handlers it plays no button effect; PayRent still calls
        /// Rent.PayRent on success.
        /// </summary>
        public void PayRentOnline(int amount, int timeCost, bool successful, GameEventType eventType)
        {
            if (successful)
            {
                EventManager.Instance.PlayerPayingRent(amount, timeCost);
            }

            PayRent(successful, eventType);
            NetworkManager.Instance.Realtime.FinishedAction();
        }

        public override void ToggleTutorial(bool isEnabling)
        {
            // Enabling shows a sample open envelope with a due value of 325, but only when neither
            // envelope is visible. Disabling restores the real rent state, which Reload skipped
            // while the tutorial ran.
            if (isEnabling && !_rentEnvelope.OpenEnvelope.activeInHierarchy && !_rentEnvelope.ClosedEnvelope.activeInHierarchy)
            {
                _rentEnvelope.SetEnvelopeStatus(true, 325, 0);
            }
            else if (!isEnabling)
            {
                _rentEnvelope.SetEnvelopeStatus(_player.Rent.IsDue(), _player.Rent.DueRent, _player.Rent.OwedRent);
            }

            base.ToggleTutorial(isEnabling);
        }

        /// <summary>
        /// Maps a repayment amount to its row: 100 and 500 to the fixed buttons, any other amount
        /// to the third. With payLoan false, the loan button is returned whatever the amount.
        /// </summary>
        public BuildingButton.BankButton GetBankLoanButton(int cashAmount, bool payLoan)
        {
            BuildingButton.BankButton depositLoanButton;

            if (payLoan)
            {
                switch (cashAmount)
                {
                    case 100:
                        depositLoanButton = _payLoanButtons[0];
                        break;
                    case 500:
                        depositLoanButton = _payLoanButtons[1];
                        break;
                    default:
                        depositLoanButton = _payLoanButtons[2];
                        break;
                }
            }
            else
            {
                depositLoanButton = _loanButton;
            }

            return depositLoanButton;
        }

        /// <summary>
        /// Same 100, 500 or other mapping, on the deposit row or the withdraw row chosen by the
        /// flag.
        /// </summary>
        public BuildingButton.BankButton GetBankAccountButton(int cashAmount, bool deposit)
        {
            BuildingButton.BankButton depositLoanButton;

            if (deposit)
            {
                switch (cashAmount)
                {
                    case 100:
                        depositLoanButton = _depositButtons[0];
                        break;
                    case 500:
                        depositLoanButton = _depositButtons[1];
                        break;
                    default:
                        depositLoanButton = _depositButtons[2];
                        break;
                }
            }
            else
            {
                switch (cashAmount)
                {
                    case 100:
                        depositLoanButton = _withdrawButtons[0];
                        break;
                    case 500:
                        depositLoanButton = _withdrawButtons[1];
                        break;
                    default:
                        depositLoanButton = _withdrawButtons[2];
                        break;
                }
            }

            return depositLoanButton;
        }
    }
}
