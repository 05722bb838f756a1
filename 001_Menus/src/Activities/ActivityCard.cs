/*
 * Displays one weekend activity card and keeps the stat values it will apply. LoadCardData first
 * resets the four stored values and fills localization parameters for victory, burglary and
 * investment cards. It then applies type-based background sprites through LoadCardVisuals and
 * places up to two nonzero effects into the left and right bonus slots, checking time, cash,
 * happiness and fitness in that order. The read-only properties expose the stored values so
 * another component can apply them once the card is revealed. FlipCard shows or hides the backside
 * overlay, and UpdateCashValueForMuggingHack rewrites the cash value and left label after loading.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Types;
using Activities.Types;
using Network.NetworkData;

namespace Activities
{
    public class ActivityCard : MonoBehaviour
    {
        [SerializeField] private Image _imageBackground = null;
        [SerializeField] private Image _image = null;
        [SerializeField] private Image _background = null;
        [SerializeField] private Image _backside = null;
        [SerializeField] private Localize _header = null;
        [SerializeField] private Localize _body = null;
        [SerializeField] private LocalizationParamsManager _headerParams = null;
        [SerializeField] private LocalizationParamsManager _bodyParams = null;

        [SerializeField] private Image _bonusLeft = null;
        [SerializeField] private Image _bonusRight = null;
        [SerializeField] private Text _bonusLeftLabel = null;
        [SerializeField] private Text _bonusRightLabel = null;

        [SerializeField] private Sprite _positiveBackground = null;
        [SerializeField] private Sprite _neutralBackground = null;
        [SerializeField] private Sprite _negativeBackground = null;
        [SerializeField] private Sprite _positiveImageBackground = null;
        [SerializeField] private Sprite _neutralImageBackground = null;
        [SerializeField] private Sprite _negativeImageBackground = null;
        [SerializeField] private Sprite _timeSprite = null;
        [SerializeField] private Sprite _cashSprite = null;
        [SerializeField] private Sprite _happinessSprite = null;
        [SerializeField] private Sprite _fitnessSprite = null;

        private int _timeValue = 0;
        private int _cashValue = 0;
        private int _happinessValue = 0;
        private int _fitnessValue = 0;

        private ActivityCardType _type;

        public int Time
        {
            get { return _timeValue; }
        }

        public int Cash
        {
            get { return _cashValue; }
        }

        public int Happiness
        {
            get { return _happinessValue; }
        }

        public int Fitness
        {
            get { return _fitnessValue; }
        }

        public ActivityCardType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Replaces the stored cash and updates the left slot: a negative value is written into the
        /// left label, and zero or a positive value hides the left icon and label. The left slot
        /// holds cash only when no negative time cost was placed there first.
        /// </summary>
        public void UpdateCashValueForMuggingHack(int newCashValue)
        {
            _cashValue = newCashValue;
            if (_cashValue < 0)
            {
                _bonusLeftLabel.text = _cashValue.ToString();
            }
            else
            {
                _bonusLeftLabel.gameObject.SetActive(false);
                _bonusLeft.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unknown card types fall through to the default branch and get the same neutral sprites
        /// as Neu.
        /// </summary>
        private void LoadCardVisuals(Types.Activity data)
        {
            _type = data.Type;
            _image.sprite = data.Image;
            _header.Term = data.Header;
            _body.Term = data.Body;
            switch (data.Type)
            {
                case ActivityCardType.Pos:
                    _background.sprite = _positiveBackground;
                    _imageBackground.sprite = _positiveImageBackground;
                    break;
                case ActivityCardType.Neg:
                    _background.sprite = _negativeBackground;
                    _imageBackground.sprite = _negativeImageBackground;
                    break;
                case ActivityCardType.Neu:
                    _background.sprite = _neutralBackground;
                    _imageBackground.sprite = _neutralImageBackground;
                    break;
                default:
                    _background.sprite = _neutralBackground;
                    _imageBackground.sprite = _neutralImageBackground;
                    break;
            }
        }

        public void LoadCardData(Types.Activity activity, PlayerWeekData.CardData cardData)
        {
            // The card component is reused between loads, so all four values are cleared first;
            // happiness and fitness are only reassigned below when a slot is still free.
            _timeValue = 0;
            _cashValue = 0;
            _happinessValue = 0;
            _fitnessValue = 0;

            // Victory cards put cardData.Special into the PLAYER parameter of both the header and
            // the body.
            if (activity is VictoryActivity)
            {
                _headerParams.SetParameterValue("PLAYER", cardData.Special.ToString(), true);
                _bodyParams.SetParameterValue("PLAYER", cardData.Special.ToString(), true);
            }
            else if (activity is BurglarizedActivity)
            {
                BurglarizedActivity ba = (BurglarizedActivity) activity;
                _bodyParams.SetParameterValue("APPLIANCE", ba.Item, true);
            }
            else if (activity is InvestmentActivity)
            {
                // Special2 is the net return and decides the card type: 50 gives Pos, -20 gives
                // Neg and 0 gives Neu. The type is written onto the activity object itself before
                // LoadCardVisuals reads it.
                int netReturn = cardData.Special2;
                _bodyParams.SetParameterValue("CASH", cardData.Special.ToString(), true);
                _bodyParams.SetParameterValue("CASH2", cardData.Cash.ToString(), true);
                _bodyParams.SetParameterValue("CASH3", netReturn.ToString(), true);
                if (netReturn > 0)
                {
                    activity.Type = ActivityCardType.Pos;
                }
                else if (netReturn < 0)
                {
                    activity.Type = ActivityCardType.Neg;
                }
                else
                {
                    activity.Type = ActivityCardType.Neu;
                }
            }

            LoadCardVisuals(activity);

            // Both bonus slots are hidden and cleared so that slots left over from a previous load
            // do not stay visible.
            _bonusLeft.gameObject.SetActive(false);
            _bonusRight.gameObject.SetActive(false);
            _bonusLeftLabel.text = "";
            _bonusRightLabel.text = "";

            int amountOfSetVariables = 0; // There is only space for 2 variables

            // Set time
            _timeValue = cardData.Time;
            // Time is stored whatever its value, but it is displayed only when it is negative.
            if (_timeValue < 0)
            {
                SetCostVariable(_timeSprite, amountOfSetVariables == 0, _timeValue);
                amountOfSetVariables++;
            }

            // Set cost
            _cashValue = cardData.Cash;
            if (_cashValue != 0)
            {
                SetCostVariable(_cashSprite, amountOfSetVariables == 0, _cashValue);
                amountOfSetVariables++;
            }

            // Set happiness
            if (amountOfSetVariables < 2)
            {
                _happinessValue = cardData.Happy;
                if (_happinessValue != 0)
                {
                    SetCostVariable(_happinessSprite, amountOfSetVariables == 0, _happinessValue);
                    amountOfSetVariables++;
                }
            }

            // Set fitness
            if (amountOfSetVariables < 2)
            {
                _fitnessValue = cardData.Health;
                if (_fitnessValue != 0)
                {
                    SetCostVariable(_fitnessSprite, amountOfSetVariables == 0, _fitnessValue);
                }
            }
        }

        /// <summary>
        /// isLeft is true only while no slot has been filled yet, so the first shown effect always
        /// goes to the left slot.
        /// </summary>
        private void SetCostVariable(Sprite sprite, bool isLeft, int cost)
        {
            if (isLeft)
            {
                _bonusLeft.gameObject.SetActive(true);
                _bonusLeft.sprite = sprite;
                _bonusLeftLabel.text = cost.ToString();
            }
            else
            {
                _bonusRight.gameObject.SetActive(true);
                _bonusRight.sprite = sprite;
                _bonusRightLabel.text = cost.ToString();
            }
        }

        /// <summary>
        /// Show whether the card is face up or down
        /// </summary>
        /// <param name="faceUp">true for face up; false for face down</param>
        public void FlipCard(bool faceUp)
        {
            _backside.gameObject.SetActive(!faceUp);
        }
    }
}
