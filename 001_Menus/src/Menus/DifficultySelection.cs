/*
 * Converts a button's integer argument to a DifficultyType and stores it. With four players it
 * goes straight to the room-type menu, logging a human-only game and destroying any
 * NetworkManager. With fewer players it goes to the CPU challenge menu. After the entry animation
 * it labels the first three buttons with a game length in weeks and an estimated duration.
 */
using DG.Tweening;
using I2.Loc;
using Network;
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Menus
{
    public class DifficultySelection : GameMenu
    {
        // Use this for initialization
        void Start()
        {
            var positionY = _contentRect.anchoredPosition.y;

            _contentInPos = new Vector2(0f, positionY);
            _logoOutPos = new Vector2(0f, _headerRect.sizeDelta.y + 25);
            _logoInPos = new Vector2(0f, _headerRect.anchoredPosition.y);
        }

        public void SelectDifficulty(int difficultyValue)
        {
            var selectedDifficulty = (DifficultyType)difficultyValue;
            Menu.SetDifficulty(selectedDifficulty);
            
            if (Menu.Game.PlayerCount == 4)
            {
                Menu.SwitchMenu(GameMenuType.RoomType);
                Menu.Game.GA4.LogEvent("Game", "Human", 
                            Menu.Game.Difficulty.ToString(), Menu.Game.PlayerCount);
                if (NetworkManager.Instance)
                    Destroy(NetworkManager.Instance.gameObject);
            } else {
                Menu.SwitchMenu(GameMenuType.ChallengeCPU);
            }
        }
        
        protected override void AnimationFinished()
        {
            for (int i = 0; i < 3; i++)
            {
                // Button i stands for (i+1)*10 weeks, and the estimate in minutes is player count
                // times weeks. For example, two players on the second button see 20 weeks and
                // "(~40m)".
                var weeks = (i + 1) * 10;
                var minutes = Menu.Game.PlayerCount * weeks;

                var weeksLabel = LocalizationManager.GetTranslation("k_ui_weeks").ToLower();
                _menuButtons[i].transform.GetChild(1).GetComponent<Text>().text = weeks + " " + weeksLabel + "\n(~" + minutes + "m)";
            }
        }
    }
}
