/*
 * Holds the button and labels of one row in a game list, plus the id of the game it shows; it has
 * no behaviour of its own.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Network
{
    public class GameEntryWidget : MonoBehaviour
    {
        public string GameId;
        public Button Button;
        public Text NumberLabel;
        public Text HostNameLabel;
        public Text PlayerCountLabel;
        public Localize GameLengthLabel;
        public Localize RoundTimeLabel;
        public LocalizationParamsManager RoundTimeLabelParams;
        public Text RegionLabel;
    }
}
