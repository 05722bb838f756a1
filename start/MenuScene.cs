// The "Menu" scene's objects, as the scene file held them: the Game object (GameManager, the settings window, the
// online prefab), the menu canvas with its menus, the feedback form, the message queue, the event system, and the
// objects the game keeps across scenes (SteamManager, MrAudio, PorcelainConsole), which drop their copies on a reload.
using GameSparks.RT;
using Menus;
using Network;
using Steamworks.NET;
using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using Utils.Console;
using static Start.MenuParts;
using GameManager = Game.GameManager;
using MessageQueue = Game.MessageQueue;

namespace Start
{
    public static class MenuScene
    {
        public static void Build()
        {
            var game = BuildGame();
            var controller = BuildMenu();
            var feedback = BuildFeedback();
            controller.transform.Find("FeedbackButton").GetComponent<Button>().onClick.AddListener(feedback.Show);

            var queue = new GameObject("MessageQueue").AddComponent<MessageQueue>();
            var panel = Place(queue, "Panel", "MessagePanel", queue.transform);
            Place(queue, "Text", "Message", panel.transform);

            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("SteamManager").AddComponent<SteamManager>().Game = game;
            new GameObject("MrAudio") { tag = "MrAudio" }.AddComponent<MrAudio>();

            var console = new GameObject("PorcelainConsole") { tag = "PorcelainConsole" }.AddComponent<PorcelainConsole>();
            // The console's lines show with the cheats; its line is a prefab, kept under a hidden holder
            Place(console, "Line", "Line", Node("Prefabs", console.transform, false).transform);
            Place(console, "Content", "Content", console.transform, Scenes.Cheats);

            if (Scenes.AiTester && !Object.FindObjectOfType<Debugs.AiTester>())
            {
                Add<Debugs.AiTester>("AiTester", null).GameManager = game;
            }
        }

        /// <summary>The object tagged "Game", kept across scenes with its settings window and the online prefab.</summary>
        private static GameManager BuildGame()
        {
            var game = new GameObject("Game") { tag = "Game" }.AddComponent<GameManager>();
            var gamesparks = Node("Gamesparks", Node("Prefabs", game.transform, false).transform);
            var network = gamesparks.AddComponent<NetworkManager>();
            gamesparks.AddComponent<GameSparksRTUnity>();
            network.MatchMaking = gamesparks.AddComponent<MatchMakingNetworkManager>();
            network.Realtime = gamesparks.AddComponent<RealtimeNetworkManager>();
            network.MatchMaking.NetworkManager = network;
            network.Realtime.NetworkManager = network;
            game.GamesparksPrefab = gamesparks;
            game.SettingsWindowShower = MenuSettings.Build(game.transform);
            return game;
        }

        private static MenuController BuildMenu()
        {
            var controller = new GameObject("Menu") { tag = "MenuController" }.AddComponent<MenuController>();
            var root = controller.transform;

            var main = Menu<MainMenu>("MainMenu", root, "No Time to Relax");
            var quit = Button("QuitButton", Content(main), "Quit");
            Set(main, "_quitButton", quit);
            SetButtons(main,
                Button("LocalGameButton", Content(main), "Local game", main.ButtonLocalGame),
                Button("OnlineGameButton", Content(main), "Online game", main.ButtonOnlineGame),
                Button("SettingsButton", Content(main), "Settings", main.OnSettingsButtonClicked),
                quit);
            quit.transform.SetAsLastSibling();

            var players = Menu<PlayerSelection>("PlayerSelection", root, "How many players?");
            var playerButtons = new Button[4];
            for (int i = 0; i < playerButtons.Length; i++)
            {
                int count = i + 1;
                playerButtons[i] = Button("Players" + count, Content(players), count == 1 ? "1 player" : count + " players",
                    () => players.OnPlayerCountClicked(count));
            }
            SetButtons(players, playerButtons);

            var avatars = Menu<AvatarSelection>("AvatarSelection", root, null);
            Place(avatars, "_playerName", "PlayerName", Get<GameObject>(avatars, "_header").transform);
            Place(avatars, "_skeletonGraphic", "AvatarPreview", Content(avatars));
            var avatarButtons = new Button[4];
            for (int i = 0; i < avatarButtons.Length; i++)
            {
                avatarButtons[i] = Button("Avatar" + (i + 1), Content(avatars), null);
                avatarButtons[i].gameObject.AddComponent<Image>();
                avatarButtons[i].gameObject.AddComponent<AvatarButtonOnSelect>().AvatarType = (AvatarType)i;
                Add<I2.Loc.Localize>("Label", avatarButtons[i].transform);
            }
            SetButtons(avatars, avatarButtons);

            var lengths = Menu<DifficultySelection>("DifficultySelection", root, "How long a game?");
            var lengthButtons = new Button[4];
            for (int i = 0; i < lengthButtons.Length; i++)
            {
                var length = (DifficultyType)i;
                lengthButtons[i] = Button(length.ToString(), Content(lengths), length.ToString(), () => lengths.SelectDifficulty((int)length));
                Label("Details", lengthButtons[i].transform, length == DifficultyType.Marathon ? "no time limit" : "");
            }
            SetButtons(lengths, lengthButtons);

            var cpu = Menu<ChallengeCpu>("ChallengeCpu", root, "Challenge the CPU?");
            SetButtons(cpu,
                Button("Yes", Content(cpu), "Yes", () => cpu.CpuChallengeButtonClicked(true)),
                Button("No", Content(cpu), "No", () => cpu.CpuChallengeButtonClicked(false)));

            var loading = Add<LoadingScreen>("LoadingScreen", root);
            var comic = new Image[3];
            for (int i = 0; i < comic.Length; i++)
            {
                comic[i] = Add<Image>("Comic" + (i + 1), loading.transform, false);
            }
            Set(loading, "_comic", comic);
            Place(loading, "_loadingLabel", "LoadingLabel", loading.transform, false).AddComponent<Text>().text = "Loading...";
            var feedbackButton = Button("FeedbackButton", root, "Feedback");
            Set(loading, "_feedbackButton", feedbackButton.gameObject);

            Set(controller, "_mainMenu", main);
            Set(controller, "_selectPlayers", players);
            Set(controller, "_selectAvatar", avatars);
            Set(controller, "_selectDifficulty", lengths);
            Set(controller, "_challengeCpu", cpu);
            Set(controller, "_loadingScreen", loading);
            Place(controller, "_animationGuard", "AnimationGuard", root);
            controller.NetworkMenu = MenuNetwork.Build(root, controller);
            return controller;
        }

        private static FeedbackCanvas BuildFeedback()
        {
            var feedback = new GameObject("FeedbackCanvas").AddComponent<FeedbackCanvas>();
            var form = Place(feedback, "Form", "FeedbackForm", feedback.transform, false).transform;
            Label("Title", form, "Tell us what you think");
            Place(feedback, "InputField", "FeedbackText", form);
            Place(feedback, "SendButton", "SendButton", form);
            Place(feedback, "LoadingImage", "Sending", form);
            Place(feedback, "CloseButton", "CloseFeedbackButton", form);
            return feedback;
        }
    }
}
