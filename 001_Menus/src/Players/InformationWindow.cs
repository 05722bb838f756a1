/*
 * A Unity component holding inspector-assigned references to the text, image and color elements of
 * a player information panel, plus a start position and an off-screen X coordinate.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Players
{
    public class InformationWindow : MonoBehaviour {
        public RectTransform RectTransform;
        /// <summary>
        /// HideInInspector keeps this field out of the inspector, so it stays at zero until code
        /// assigns it.
        /// </summary>
        [HideInInspector] public Vector3 FirstPosition;
        public Text PlayerName;
        public Text JobText;
        public Text DepositValue;
        public Text RentValue;
        public Text LoanValue;
        public Text SalaryValue;
        public Localize EducationValue;
        public Text StressValue;
        public Image StressArrow;
        public Color IncreasingStressColor;
        public Color DecreasingStressColor;
        public Text FridgeValue;

        public float OffscreenXPosition = 2000;
    }
}
