using UnityEngine;
using Types;

namespace Menus
{
    public class PlayerSelection : GameMenu
    {
        protected void Start()
        {
            // In positions are read from the scene layout at Start, so AnimateInBack returns the
            // menu to where it was placed.
            _contentInPos = new Vector2(0, _contentRect.anchoredPosition.y);
            _logoOutPos = new Vector2(0, _headerRect.sizeDelta.y + 25f);
            _logoInPos = new Vector2(0, _headerRect.anchoredPosition.y);
        }

        /// <summary>
        /// Start game by clicking an index when selecting player amount
        /// </summary>
        /// <param name="playerCount">Amount of players</param>
        public void OnPlayerCountClicked(int playerCount)
        {
            Menu.Game.PlayerCount = playerCount;
            // Players are created before switching, so avatar selection starts with one player per
            // chosen slot.
            Menu.Game.CreateLocalPlayers();
            Menu.SwitchMenu(GameMenuType.AvatarSelection);
        }

        protected override void AnimationFinished()
        {
        }
    }
}
