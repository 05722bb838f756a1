/*
 * Menu step that asks whether to add a computer opponent. Choosing yes appends an AI Player at the
 * next index, gives it 200 in funds and increments PlayerCount. Either choice then logs an
 * analytics event, switches to the room-type menu and destroys any existing NetworkManager object.
 * Going back clears the AI flag.
 */
using Network;
using Players;
using Types;
using UnityEngine;

namespace Menus
{
    public class ChallengeCpu : GameMenu
    {
        // Use this for initialization
        void Start()
        {
            var positionY = _contentRect.anchoredPosition.y;

            _contentInPos = new Vector2(0f, positionY);
            _logoOutPos = new Vector2(0f, _headerRect.sizeDelta.y + 25);
            _logoInPos = new Vector2(0f, _headerRect.anchoredPosition.y);
        }

        public void CpuChallengeButtonClicked(bool challengeCpu)
        {
            Menu.Game.IsAiGame = challengeCpu;
            
            if (challengeCpu)
            {
                // The AI takes its index from the current PlayerCount. With three humans it gets
                // Id "3", PeerId -4, NickName "Player 4" and Order 3.
                var index = Menu.Game.PlayerCount;
                
                var aiPlayer = new Player
                {
                    Id         = index.ToString(),
                    PeerId     = -(index + 1),
                    Name       = "CPU Player",
                    NickName = "Player " + (index+1),
                    CurrentLocation = BuildingType.Mortengangen,
                    AvatarType = AvatarType.CookPaulinho,
                    IsHuman         = false,
                    Order = index,
                    IsMe = false
                };

                aiPlayer.Wallet.AddFunds(200);
                Menu.Game.PlayerShepherd.AddPlayer(aiPlayer);
                Menu.Game.PlayerCount++;
            }
            
            Menu.Game.GA4.LogEvent("Game", challengeCpu ? "CPU" : "Human",
                Menu.Game.Difficulty.ToString(), Menu.Game.PlayerCount);
            Menu.SwitchMenu(GameMenuType.RoomType);

            if (NetworkManager.Instance)
                Destroy(NetworkManager.Instance.gameObject);
        }

        public override void OnBackButtonClicked()
        {
            Menu.Game.IsAiGame = false;
            base.OnBackButtonClicked();
        }

        protected override void AnimationFinished() {}
    }
}
