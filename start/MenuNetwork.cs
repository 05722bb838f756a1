// The online menus of the "Menu" scene: NetworkMenuSystem and its five menus, each with its widgets under its Root
// (hidden until shown), the host options' dropdown options, the game browser's entry template and the lobby's widgets.
using I2.Loc;
using Menus;
using Network;
using Network.Menus;
using UnityEngine;
using UnityEngine.UI;
using static Start.MenuParts;

namespace Start
{
    internal static class MenuNetwork
    {
        public static NetworkMenuSystem Build(Transform parent, MenuController controller)
        {
            var system = Add<NetworkMenuSystem>("NetworkMenu", parent);
            system.MenuController = controller;
            system.DisplayStatusMenu = Online<DisplayStatusMenu>(system, "DisplayStatusMenu", "CancelButton");
            system.HostJoinMenu = Online<HostJoinMenu>(system, "HostJoinMenu", "HostButton");

            var options = Online<HostOptionsMenu>(system, "HostOptionsMenu", "VisibilityDropdown");
            Options(options.VisibilityDropdown, "Public", "Private");
            Options(options.GameLengthDropdown, "Short", "Medium", "Long", "Marathon");
            Options(options.PlayerCountDropdown, "2", "3", "4");
            Options(options.TimeLimitDropdown, "1", "2", "3", "None");
            system.HostOptionsMenu = options;

            var browser = Online<GameBrowserMenu>(system, "GameBrowserMenu", "RefreshButton");
            var entry = Add<GameEntryWidget>("GameEntry", browser.transform, false);
            Set(entry, "RoundTimeLabelParams", entry.RoundTimeLabel.gameObject.AddComponent<LocalizationParamsManager>());
            browser.GameEntryPrefab = entry;
            system.GameBrowserMenu = browser;

            var lobby = Online<LobbyMenu>(system, "LobbyMenu", "LeaveButton");
            lobby.PlayerWidgets = new LobbyMenuPlayerWidget[4];
            lobby.AvatarButtons = new Button[4];
            lobby.AvatarSprites = new Sprite[4];
            for (int i = 0; i < 4; i++)
            {
                lobby.PlayerWidgets[i] = Add<LobbyMenuPlayerWidget>("Player" + (i + 1), lobby.Root.transform, false);
                lobby.AvatarButtons[i] = Button("Avatar" + (i + 1), lobby.Root.transform, null);
                lobby.AvatarSprites[i] = new Sprite { name = "Avatar" + (i + 1) };
            }
            system.LobbyMenu = lobby;
            return system;
        }

        /// <summary>An online menu: every widget under its Root, which is hidden until the menu is shown.</summary>
        private static T Online<T>(NetworkMenuSystem system, string name, string firstSelected) where T : BaseOnlineMenu
        {
            var menu = Add<T>(name, system.transform);
            Set(menu, "NetworkMenuSystem", system);
            Set(menu, "FirstSelectedObject", ((Component)Get<Object>(menu, firstSelected)).gameObject);
            var root = Get<GameObject>(menu, "Root");
            foreach (Transform child in menu.transform)
            {
                if (child != root.transform)
                {
                    child.SetParent(root.transform, false);
                }
            }
            root.SetActive(false);
            return menu;
        }
    }
}
