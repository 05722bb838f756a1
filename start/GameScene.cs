// The "Main - 2D" scene's objects, as the scene file held them: the Level object with every manager, the map (its ring
// of nodes, the building squares, peeps, the tech rocket), the HUD (player widgets, tokens, clock, week number), the
// building menus' canvas, the announcement, the weekend cards, the comic, the in-game menu and the end screens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Activities;
using AI;
using Buildings;
using Educations;
using Events;
using I2.Loc;
using Inputs;
using Investments;
using Items;
using Jobs;
using Level;
using Maps;
using Menus;
using Network;
using Players;
using Rewired.Integration.UnityUI;
using Spine.Unity;
using Tutorial;
using Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Start.MenuParts;

namespace Start
{
    /// <summary>
    /// Names on screen: a building's square is its type's name ("click Bank" walks there; each square has a label of
    /// its name); "PlayerWidget1"-"PlayerWidget4" are the players' widgets (a click opens the information window);
    /// "InGameMenuButton", "TutorialButton"; the tutorial's "ClickOverlay"; the in-game menu's "SettingsButton",
    /// "ExitToMainMenu", "ExitGame", "Continue", "Yes", "No"; the end screens' "ScoreContinue" and "MainMenu".
    /// </summary>
    public static class GameScene
    {
        private const float CellSize = 3f;
        private const int AvatarCount = 5;
        private const int MaxPlayers = 4;
        private const int CardCount = 10;

        /// <summary>The map's ring road, in the order of MapManager.Nodes, on the border of a 5x4 grid: each building's
        /// node with its exit (a corner of the road has none): the 12 buildings of MapManager.BuildingCount. The broker has
        /// no square: its menu opens from the bank's.</summary>
        private static readonly (BuildingType Type, string Name, int X, int Y)[] Ring =
        {
            (BuildingType.CheapHousing, "CheapHousing", 0, 0),
            (BuildingType.Market, "Market", 1, 0),
            (BuildingType.FastFood, "FastFood", 2, 0),
            (BuildingType.Bank, "Bank", 3, 0),
            (BuildingType.None, null, 4, 0),
            (BuildingType.University, "University", 4, 1),
            (BuildingType.GovernmentOffice, "GovernmentOffice", 4, 2),
            (BuildingType.None, null, 4, 3),
            (BuildingType.Gym, "Gym", 3, 3),
            (BuildingType.Clothing, "Clothing", 2, 3),
            (BuildingType.Appliances, "Appliances", 1, 3),
            (BuildingType.FancyHousing, "FancyHousing", 0, 3),
            (BuildingType.TechStartup, "TechStartup", 0, 2),
            (BuildingType.Culture, "Culture", 0, 1)
        };

        private static readonly string[] Tutorials =
        {
            "AppliancesTutorial", "BankTutorial", "CluckersTutorial", "CultureTutorial", "GovernmentTutorial", "GymTutorial",
            "HousingTutorial", "InvestmentTutorial", "MallTutorial", "MarketTutorial", "StartupTutorial",
            "RentableApartmentTutorial", "UniversityTutorial", "MapTutorial"
        };

        public static void Build()
        {
            // Script execution order: LevelManager.Start loads the CPU's brain and the game length, which
            // WeekManager.Start and the widgets' Start read
            EngineLoop.ExecutionOrder[typeof(LevelManager)] = -100;

            var camera = Node("Main Camera", null);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);

            var eventSystem = Node("EventSystem", null);
            var events = eventSystem.AddComponent<EventSystem>();
            var inputModule = eventSystem.AddComponent<RewiredStandaloneInputModule>();

            var level = Node("Level", null);
            level.tag = "Level";
            var levelManager = Add<LevelManager>(level);
            var playerManager = Add<PlayerManager>(level);
            var buildingManager = Add<BuildingManager>(level);
            Add<MessageManager>(level);
            Add<EducationManager>(level);
            Add<JobManager>(level);
            Add<EventManager>(level);
            var activityManager = Add<ActivityManager>(level);
            var mapManager = Add<MapManager>(level);
            Add<ItemManager>(level);
            Add<InvestmentManager>(level);
            var weekManager = Add<WeekManager>(level);
            Add<AnimationManager>(level);
            var inputOverlord = Add<InputOverlord>(level);
            var keyboardController = Add<KeyboardController>(level);
            var mouseController = Add<MouseController>(level);
            // The recorder's ConvertWithWolfenstein button reads the brain the inspector gave it: the shipped short one
            Add<AiRecorder>(level).ToConvert = Resources.Load<TextAsset>("CPU Brains/Short/Brain-S-0");
            Add<AiDirector>(level).enabled = false;
            var endScreenManager = Add<EndScreenManager>(level);
            // MouseController moves the player; this older controller would send each click on a square a second time
            Add<LevelMouseController>(level).enabled = false;
            Add<CanvasMouseController>(level);
            // The developer tools the scene held: the cheat codes (typed with the start's "--cheats"), the recorder's
            // inspector, Shift+R's id checks, the price data generator
            var cheats = Add<Debugs.CheatManager>(level);
            Set(cheats, "_enableCheats", Scenes.Cheats);
            Set(cheats, "_gameSpeed", 1);
            var recording = Add<AiRecordingInterface>(level);
            recording.Recorder = level.GetComponent<AiRecorder>();
            recording.Director = level.GetComponent<AiDirector>();
            recording.RecordingTimeScale = recording.PlaybackTimeScale = 1;
            Add<Tests.JobTests>(level);
            Add<Tests.ApplianceTests>(level);
            var generator = Add<Utils.StockDataGenerator>(level);
            generator.Items.AddRange(GameData.Items.Items.OfType<InvestmentItem>());
            generator.Data = GameData.StockPrices;
            Set(inputOverlord, "EventSystem", events);
            Set(inputOverlord, "RewiredInputModule", inputModule);

            BuildTutorial();
            BuildMap(mapManager, buildingManager);

            var hud = Canvas("Hud");
            var widgets = BuildHud(hud.transform, playerManager, weekManager, mapManager, inputOverlord, keyboardController, levelManager);
            BuildCards(hud.transform, activityManager);
            if (Scenes.CardTester)
            {
                CardTests.Build(Get<List<ActivityCard>>(activityManager, "_activityCards")[0]);
            }

            var levelMenu = Canvas("LevelMenu");
            levelMenu.tag = "LevelMenu";
            var blur = Add<BlurOverlay>(Node("BlurOverlay", levelMenu.transform));
            blur.tag = "BlurOverlay";
            Set(blur, "_image", blur.GetComponent<Image>());
            mapManager.BlurOverlay = blur;
            Set(buildingManager, "_buildingMenus", BuildingMenus.Build(levelMenu.transform));
            BuildInformationWindow(levelMenu.transform, playerManager);

            var overlay = Canvas("Overlay");
            BuildAnnouncement(overlay.transform, weekManager);
            Set(mouseController, "_buildingMenuRaycaster", levelMenu.GetComponent<GraphicRaycaster>());
            Set(mouseController, "_avatarWidgetRaycaster", hud.GetComponent<GraphicRaycaster>());
            Set(mouseController, "_nonPlayerOverlayRaycaster", overlay.GetComponent<GraphicRaycaster>());

            levelManager.LoadingScreenHider = BuildComic(levelManager);
            levelManager.InGameMenu = BuildInGameMenu(levelManager);
            BuildEndScreen(endScreenManager, weekManager, widgets);
            BuildEmojiCanvas(levelManager);
            BuildSyncCanvas();
            BuildMessageQueue(overlay.transform);
            Add<ParticleManager>(Node("ParticleManager", null));

            GameData.Fill(level);
        }

        private static void BuildTutorial()
        {
            var tutorial = Canvas("Tutorial");
            tutorial.tag = "Tutorial";
            var manager = Add<TutorialManager>(tutorial);
            foreach (var name in Tutorials)
            {
                var panel = Node(name, tutorial.transform, false);
                Label("Text", panel.transform, "k_tutorial_" + name.Replace("Tutorial", "").ToLowerInvariant());
                Set(manager, name, panel);
            }
            var overlay = Button("ClickOverlay", tutorial.transform, null, manager.OverlayClicked);
            overlay.gameObject.SetActive(false);
            Set(manager, "ClickOverlay", overlay.gameObject);
        }

        /// <summary>The ring of road nodes MapManager links, each building's exit beside it and its square; the
        /// avatars' prefabs, the peeps and the tech rocket.</summary>
        private static void BuildMap(MapManager mapManager, BuildingManager buildingManager)
        {
            var map = Node("Map", null);
            var nodes = new List<MapNode>();
            var exits = new List<BuildingNode>();
            var squares = new List<BuildingSquare>();
            foreach (var building in Ring)
            {
                var cell = new Vector3(building.X * CellSize, building.Y * CellSize, 0f);
                var node = Add<MapNode>(Node("Road" + (building.Name ?? nodes.Count.ToString()), map.transform));
                node.transform.position = cell;
                nodes.Add(node);
                squares.Add(null);
                if (building.Name == null)
                {
                    continue;
                }
                var outward = new Vector3(building.X == 0 ? -1 : building.X == 4 ? 1 : 0, building.Y == 0 ? -1 : building.Y == 3 ? 1 : 0, 0f);
                var exit = Add<BuildingNode>(Node("Exit" + building.Name, map.transform));
                exit.transform.position = cell + outward * 0.5f;
                exit.Type = building.Type;
                node.BuildingExit = exit;
                exits.Add(exit);
                var square = Add<BuildingSquare>(Node(building.Name, map.transform));
                square.tag = "Building";
                square.gameObject.AddComponent<Collider2D>();
                square.transform.position = cell + outward;
                Label("Label", square.transform, building.Name);
                Set(square, "_type", building.Type);
                Set(square, "_nameKey", "k_building_" + building.Name.ToLowerInvariant());
                Set(square, "_exit", exit);
                squares[squares.Count - 1] = square;
            }
            for (int i = 0; i < Ring.Length; i++)
            {
                if (squares[i] != null)
                {
                    Set(squares[i], "_nextBuildingUp", Neighbour(i, 0, 1, squares));
                    Set(squares[i], "_nextBuildingDown", Neighbour(i, 0, -1, squares));
                    Set(squares[i], "_nextBuildingLeft", Neighbour(i, -1, 0, squares));
                    Set(squares[i], "_nextBuildingRight", Neighbour(i, 1, 0, squares));
                }
            }
            squares.RemoveAll(square => square == null);
            mapManager.Nodes = nodes;
            mapManager.Buildings = exits;
            Set(buildingManager, "_buildingSquares", squares);

            var prefabs = Node("AvatarPrefabs", null, false);
            for (int i = 0; i < AvatarCount; i++)
            {
                var avatar = Add<MapAvatar>(Node("Avatar" + (i + 1), prefabs.transform));
                avatar.AvatarType = (AvatarType)i;
                mapManager.AvatarPrefabs.Add(avatar);
            }

            for (int i = 0; i < 2; i++)
            {
                var peep = Add<Peep>(Node("PeepPath" + (i + 1), map.transform));
                var character = Node("Peep" + (i + 1), peep.transform);
                character.tag = "Peep";
                character.AddComponent<Collider2D>();
                Set(peep, "Character", character.AddComponent<SkeletonAnimation>());
                peep.Waypoints = new GameObject[3];
                for (int j = 0; j < peep.Waypoints.Length; j++)
                {
                    peep.Waypoints[j] = Node("Waypoint" + (j + 1), peep.transform);
                    peep.Waypoints[j].transform.position = new Vector3(CellSize + j, CellSize * (1 + i), 0f);
                }
            }

            var rocket = Node("TechRocket", map.transform);
            rocket.AddComponent<SkeletonAnimation>();
            rocket.AddComponent<TechRocket>();
            rocket.transform.position = new Vector3(-CellSize / 2, 2 * CellSize, 0f);
        }

        /// <summary>The nearest square in the row or column the direction points along (none past the map's edge).</summary>
        private static BuildingSquare Neighbour(int index, int dx, int dy, List<BuildingSquare> squares)
        {
            BuildingSquare nearest = null;
            int nearestDistance = int.MaxValue;
            for (int i = 0; i < Ring.Length; i++)
            {
                int distance = (Ring[i].X - Ring[index].X) * dx + (Ring[i].Y - Ring[index].Y) * dy;
                bool sameLine = dx != 0 ? Ring[i].Y == Ring[index].Y : Ring[i].X == Ring[index].X;
                if (squares[i] != null && sameLine && distance > 0 && distance < nearestDistance)
                {
                    nearest = squares[i];
                    nearestDistance = distance;
                }
            }
            return nearest;
        }

        private static PlayerWidget[] BuildHud(Transform hud, PlayerManager playerManager, WeekManager weekManager, MapManager mapManager,
            InputOverlord inputOverlord, KeyboardController keyboardController, LevelManager levelManager)
        {
            var widgets = new PlayerWidget[MaxPlayers];
            var tokens = new Image[MaxPlayers];
            for (int i = 0; i < MaxPlayers; i++)
            {
                var widget = Add<PlayerWidget>(Node("PlayerWidget" + (i + 1), hud));
                widget.gameObject.AddComponent<Image>();
                Set(widget, "RectTransform", widget.transform);
                var talkBubble = Node("TalkBubble", widget.transform);
                var talkText = Add<LocalizationParamsManager>(Node("TalkText", talkBubble.transform));
                Set(widget, "_talkBubble", talkBubble);
                Set(widget, "_localizationParams", talkText);
                widgets[i] = widget;

                tokens[i] = Add<Image>(Node("Token" + (i + 1), hud));
                Add<Image>(Node("TokenColor", tokens[i].transform));
            }
            // A click on a player's widget opens the information window
            foreach (var widget in widgets)
            {
                widget.tag = "AvatarWidget";
            }
            Set(playerManager, "_playerWidgets", widgets);
            playerManager.Tokens = tokens;
            playerManager.AvatarColors = new[] { new Color(1f, 0.8f, 0.2f), new Color(0.3f, 0.7f, 1f), Color.green, new Color(0.8f, 0.4f, 1f), Color.red };

            mapManager.ClockManager = new ClockManager();
            Set(mapManager.ClockManager, "_clock", Add<Clock>(Node("Clock", hud)));

            var week = Node("Week", hud);
            Set(weekManager, "_numbers", new[] { Add<Text>(Node("WeekDigit1", week.transform)), Add<Text>(Node("WeekDigit2", week.transform)) });

            var menuButton = Button("InGameMenuButton", hud, "k_ui_menu", levelManager.ShowInGameMenu);
            inputOverlord.InGameMenuButton = Add<InGameMenuButton>(menuButton.gameObject);
            var tutorialButton = Button("TutorialButton", hud, "k_ui_tutorial", keyboardController.ShowTutorial);
            Set(inputOverlord, "_tutorialButton", tutorialButton.GetComponent<Image>());
            return widgets;
        }

        private static void BuildInformationWindow(Transform parent, PlayerManager playerManager)
        {
            var window = Add<InformationWindow>(Node("InformationWindow", parent));
            Set(window, "RectTransform", window.transform);
            window.IncreasingStressColor = Color.red;
            window.DecreasingStressColor = Color.green;
            playerManager.InformationWindow = window;
        }

        /// <summary>The next player's announcement; its week text reads "k_ui_week N" (a term is its own text here).</summary>
        private static void BuildAnnouncement(Transform parent, WeekManager weekManager)
        {
            var announcement = Add<NextPlayerAnnouncement>(Node("NextPlayerAnnouncement", parent));
            Get<Image>(announcement, "_back").gameObject.SetActive(false);
            Get<Image>(announcement, "_front").gameObject.SetActive(false);
            var week = Get<RectTransform>(announcement, "_week").gameObject;
            week.SetActive(false);
            var weekText = Add<LocalizationParamsManager>(Node("WeekText", week.transform));
            weekText.GetComponent<Localize>().Term = "k_ui_week {[WEEK]}";
            Set(announcement, "_weekParams", weekText);
            Set(announcement, "_backSprites", Sprites("AnnouncementBack", MaxPlayers));
            Set(announcement, "_frontSprites", Sprites("AnnouncementFront", MaxPlayers));
            Set(weekManager, "_nextPlayerAnnouncement", announcement);
        }

        private static void BuildCards(Transform parent, ActivityManager activityManager)
        {
            var container = Node("ActivityCards", parent);
            var cards = new List<ActivityCard>();
            for (int i = 0; i < CardCount; i++)
            {
                var card = Add<ActivityCard>(Node("Card" + (i + 1), container.transform, false));
                foreach (var part in new[] { "_header", "_body" })
                {
                    var text = Add<LocalizationParamsManager>(Node(part.Substring(1), card.transform));
                    Set(card, part, text.GetComponent<Localize>());
                    Set(card, part + "Params", text);
                }
                cards.Add(card);
            }
            Set(activityManager, "_activityCards", cards);
        }

        /// <summary>The comic shown while the game loads, until any button is pressed.</summary>
        private static LoadingScreenHider BuildComic(LevelManager levelManager)
        {
            var canvas = Canvas("LoadingScreen");
            var hider = Add<LoadingScreenHider>(canvas);
            var comic = Node("Comic", canvas.transform);
            var pressAnyButton = Add<HoverEffect>(Node("PressAnyButton", comic.transform));
            Label("Text", pressAnyButton.transform, "k_ui_press_any_button");
            Set(hider, "_loadingScreen", comic);
            Set(hider, "_levelManager", levelManager);
            Set(hider, "_pressAnyButtonElement", pressAnyButton);
            return hider;
        }

        private static InGameMenu BuildInGameMenu(LevelManager levelManager)
        {
            var canvas = Canvas("InGameMenu");
            var menu = Add<InGameMenu>(canvas);
            var background = Node("Background", canvas.transform, false);
            var content = Node("Content", canvas.transform, false);
            var confirmation = Node("QuitConfirmation", canvas.transform, false);
            Set(menu, "_background", background);
            Set(menu, "_content", content);
            Set(menu, "_quitConfirmation", confirmation);
            Set(menu, "_levelManager", levelManager);
            Set(menu, "_settingsButton", Button("SettingsButton", content.transform, "k_ui_settings", menu.ShowSettings));
            Set(menu, "_exitToMainMenuButton", Button("ExitToMainMenu", content.transform, "k_ui_main_menu", menu.ExitToMainMenu));
            Set(menu, "_exitGameButton", Button("ExitGame", content.transform, "k_ui_quit", menu.ExitGame));
            Set(menu, "_continueButton", Button("Continue", content.transform, "k_ui_continue", levelManager.HideInGameMenu));
            Label("Question", confirmation.transform, "k_ui_are_you_sure");
            Set(menu, "_yesButton", Button("Yes", confirmation.transform, "k_ui_yes", menu.ConfirmationYes));
            Set(menu, "_noButton", Button("No", confirmation.transform, "k_ui_no", menu.ConfirmationNo));
            return menu;
        }

        /// <summary>The score screen and the winner panel; the score screen fills the HUD's widgets.</summary>
        private static void BuildEndScreen(EndScreenManager endScreenManager, WeekManager weekManager, PlayerWidget[] widgets)
        {
            var canvas = Canvas("EndScreen");
            var background = Node("EndScreenBackground", canvas.transform);
            Set(endScreenManager, "_background", background.transform);

            var scoreScreen = Add<ScoreScreen>(Node("ScoreScreen", background.transform));
            var scores = Node("Scores", scoreScreen.transform, false);
            Set(scoreScreen, "EndScreenManager", endScreenManager);
            Set(scoreScreen, "ScoreScreenGameObject", scores);
            Set(scoreScreen, "Header", Label("ScoreHeader", scores.transform, "k_ui_score").transform);
            Set(scoreScreen, "ContinueButton", Button("ScoreContinue", scores.transform, "k_ui_continue", null));
            scoreScreen.PlayerWidgets = widgets;
            scoreScreen.ScoreTypeImages = new Image[4];
            for (int i = 0; i < scoreScreen.ScoreTypeImages.Length; i++)
            {
                scoreScreen.ScoreTypeImages[i] = Add<Image>(Node(((ScoreType)i).ToString(), scores.transform));
            }
            scoreScreen.ScoreScreenElements = new ScoreScreenElement[MaxPlayers];
            for (int i = 0; i < MaxPlayers; i++)
            {
                scoreScreen.ScoreScreenElements[i] = Add<ScoreScreenElement>(Node("Score" + (i + 1), scores.transform));
            }

            var winnerPanel = Add<WinnerPanel>(Node("WinnerPanel", background.transform));
            var winner = Node("Winner", winnerPanel.transform, false);
            Set(winnerPanel, "_endScreenManager", endScreenManager);
            Set(winnerPanel, "_winnerScreenGameObject", winner);
            Set(winnerPanel, "_menuButton", Button("MainMenu", winner.transform, "k_ui_main_menu", null));
            var winnerSprites = Get<Dictionary<AvatarType, Sprite>>(winnerPanel, "_winnerSprites");
            var floaterSprites = Get<Dictionary<AvatarType, Sprite>>(winnerPanel, "_floaterSprites");
            for (int i = 0; i < AvatarCount; i++)
            {
                var avatar = (AvatarType)i;
                scoreScreen.AvatarSprites[avatar] = new Sprite { name = "ScoreAvatar" + (i + 1) };
                scoreScreen.AvatarSliderColors[avatar] = Color.white;
                winnerSprites[avatar] = new Sprite { name = "Winner" + (i + 1) };
                floaterSprites[avatar] = new Sprite { name = "Floater" + (i + 1) };
            }

            endScreenManager.ScoreScreen = scoreScreen;
            endScreenManager.WinnerPanel = winnerPanel;
            weekManager.WinnerPanel = winnerPanel;
        }

        private static void BuildEmojiCanvas(LevelManager levelManager)
        {
            var canvas = Canvas("EmojiCanvas");
            var emojiCanvas = Add<EmojiCanvas>(canvas);
            emojiCanvas.LevelManager = levelManager;
            emojiCanvas.Happy = Add<Emoji>(Node("Happy", canvas.transform));
            emojiCanvas.Neutral = Add<Emoji>(Node("Neutral", canvas.transform));
            emojiCanvas.Angry = Add<Emoji>(Node("Angry", canvas.transform));
        }

        private static void BuildSyncCanvas()
        {
            var syncCanvas = Add<SyncCanvas>(Canvas("SyncCanvas"));
            Label("Text", syncCanvas.Panel, "k_ui_waiting_for_players");
        }

        /// <summary>The messages to every player, over the map (an online player who left); the text on its panel.</summary>
        private static void BuildMessageQueue(Transform parent)
        {
            var queue = Add<Game.MessageQueue>(Node("MessageQueue", parent));
            queue.Text.transform.SetParent(queue.Panel.transform, false);
        }

        // The scene's pieces

        private static GameObject Canvas(string name)
        {
            var canvas = Node(name, null);
            canvas.AddComponent<GraphicRaycaster>();
            return canvas;
        }

        private static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

        private static Text Label(string name, Transform parent, string term)
        {
            var label = Add<Localize>(Node(name, parent));
            label.Term = term;
            return label.GetComponent<Text>();
        }

        private static Button Button(string name, Transform parent, string term, UnityAction onClick)
        {
            var go = Node(name, parent);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            if (term != null)
            {
                Label("Label", go.transform, term);
            }
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        private static Sprite[] Sprites(string name, int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = new Sprite { name = name + (i + 1) };
            }
            return sprites;
        }
    }
}
