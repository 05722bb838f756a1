using System.Linq;
using DarkTonic.MasterAudio;
using Educations;
using I2.Loc;
using Level;
using Players;
using Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The jobs that run from the menus through a game and back: the length screen, the game's end, the pause
    /// menu, the settings kept across a restart, and the tutorials.</summary>
    public class FlowTests
    {
        private static LevelManager Level => GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>();

        private static Player Current => Level.PlayerManager.CurrentPlayer;

        /// <summary>Sets up a local game from the main menu and passes the comic and week 1's announcement.</summary>
        private static string NewGame(params string[] choices) =>
            Session.Do(new[] { "LocalGameButton" }.Concat(choices).SelectMany(name => new[] { "click " + name, "wait 1" })
                .Concat(new[] { "wait 1", "press Choose", "wait 3", "show" }).ToArray());

        /// <summary>The current player goes home, closes its tutorial and relaxes the rest of the turn away.</summary>
        private static string EndTurn()
        {
            Session.Do("click CheapHousing", "wait 2", "press Choose");
            Current.TimePiece.SpendTime(Current.TimePiece.TimeLeft - 5);
            return Session.Do("click Relax", "wait 4", "show");
        }

        /// <summary>The program started again on the same data folder.</summary>
        private static void Restart()
        {
            LocalizationManager.CurrentLanguage = "English";
            EngineLoop.Reset();
            Utils.Console.PC.ClearReceivers();
            PlayerPrefs.Reload();
            Start.Scenes.RegisterAll(new string[0]);
            SceneManager.LoadScene("Bootstrap");
            EngineLoop.Run(1f);
        }

        [Fact]
        public void AWonShortGameShowsTheScoresAndTheWinnerThenTheMenuStartsANewGame()
        {
            Session.Start();
            Assert.Contains("k_tutorial_map", NewGame("Players1", "Avatar1", "Short", "No"));
            Session.Do("press Choose");
            Current.Wallet.AddFunds(2000);
            Current.Happiness.AddScore(2000);
            Current.Health.AddScore(2000);
            Current.Educations.Add(new Degree(Level.EducationManager.GetEducationForType(EducationType.CommerceMediocre)) { Progress = 10 });

            Assert.Contains("k_card_victory", EndTurn());
            string screen = "";
            for (int i = 0; i < 10 && !screen.Contains("ScoreContinue"); i++)
            {
                screen = Session.Do("press Choose", "show");
            }
            Assert.Contains("4000", screen);
            Assert.Contains("MainMenu", Session.Do("click ScoreContinue", "show"));
            Session.Do("click MainMenu", "wait 1");

            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("k_tutorial_map", NewGame("Players2", "Avatar2", "Avatar3", "Medium", "Yes"));
            Assert.Equal((1, DifficultyType.Medium, 3), (Level.WeekManager.WeekCount, Level.Game.Difficulty, Level.Game.PlayerCount));
        }

        [Fact]
        public void TheLastWeekOfAShortGameEndsItWithTheScores()
        {
            Session.Start();
            NewGame("Players1", "Avatar1", "Short", "No");
            Session.Do("press Choose");
            Level.WeekManager.WeekCount = 10;

            Assert.DoesNotContain("k_card_victory", EndTurn());
            Assert.True(Level.EndScreenManager.IsVisible);
            Assert.Contains("ScoreContinue", Session.Do("wait 10", "show"));
        }

        [Fact]
        public void ThePauseMenuContinuesShowsTheSettingsAndConfirmsEachExit()
        {
            Session.Start();
            NewGame("Players1", "Avatar1", "Short", "No");
            const string menu = "SettingsButton, ExitToMainMenu, ExitGame, Continue";

            Assert.Contains(menu, Session.Do("press Choose", "press Pause", "show"));
            Assert.DoesNotContain("Continue", Session.Do("click Continue", "show"));
            Assert.Contains("MasterVolume=1", Session.Do("click InGameMenuButton", "click SettingsButton", "show"));
            Session.Do("set MasterVolume 0.5");
            Assert.Equal(0.4f, MasterAudio.MasterVolumeLevel, 3);
            Assert.Contains(menu, Session.Do("click CloseButton", "show"));
            Assert.EndsWith("Yes, No", Session.Do("click ExitToMainMenu", "show"));
            Assert.Contains(menu, Session.Do("click No", "show"));
            Session.Do("click ExitToMainMenu", "click Yes", "wait 1");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);

            bool quit = false;
            System.Action onQuit = () => quit = true;
            Application.quitting += onQuit;
            NewGame("Players1", "Avatar1", "Short", "No");
            Session.Do("press Pause", "click ExitGame", "click Yes");
            Application.quitting -= onQuit;
            Assert.True(quit);
        }

        [Fact]
        public void TheTutorialSwitchedOffStaysOffInTheGameAndTheSettingsAreKeptAcrossARestart()
        {
            Session.Start();
            Session.Do("click SettingsButton", "set MasterVolume 0.5", "click VideoButton", "set LargeCursor on",
                "click GameplayButton", "set Language Icelandic", "set Tutorial off", "click CloseButton");
            Assert.DoesNotContain("k_tutorial", NewGame("Players1", "Avatar1", "Short", "No"));

            Restart();

            Assert.Equal("Icelandic", LocalizationManager.CurrentLanguage);
            Assert.Contains("MasterVolume=0.5", Session.Do("click SettingsButton", "show"));
            Assert.Contains("Quality=1 \"k_ui_high\"", Session.Do("click VideoButton", "show"));
            Assert.Contains("LargeCursor=on", Session.Do("show"));
            Assert.Contains("Tutorial=off, Language=1 \"Icelandic\"", Session.Do("click GameplayButton", "show"));
            Assert.Contains("Tutorial=on, Language=0 \"English\"", Session.Do("click DefaultButton", "show"));
        }

        [Fact]
        public void ANewResolutionIsRevertedUnlessKeptWithinItsCountdown()
        {
            Session.Start();
            Session.Do("click SettingsButton", "click VideoButton");

            Assert.Contains("Keep this resolution?", Session.Do("set Resolution 1366 x 768", "show"));
            Assert.Equal(1366, Screen.width);
            Session.Do("wait 30");
            Assert.Equal(1920, Screen.width);
            Session.Do("set Resolution 1280 x 720", "click KeepResolutionButton", "wait 30");
            Assert.Equal(1280, Screen.width);
            Session.Do("set Resolution 1920 x 1080", "click KeepResolutionButton");
        }

        [Fact]
        public void EachBuildingShowsItsTutorialOnceWhichAnyButtonClosesAndTheHelpButtonOpensAgain()
        {
            Session.Start();
            Assert.Contains("k_tutorial_map", NewGame("Players2", "Avatar1", "Avatar2", "Short", "No"));
            Session.Do("press Choose");

            Assert.Contains("k_tutorial_bank", Session.Do("click Bank", "wait 2", "show"));
            Assert.DoesNotContain("k_tutorial_bank", Session.Do("press Choose", "show"));
            Assert.Contains("k_tutorial_bank", Session.Do("click TutorialButton", "show"));
            Assert.DoesNotContain("k_tutorial_bank", Session.Do("click ClickOverlay", "show"));
            Assert.Contains("k_tutorial_market", Session.Do("click Exit", "click Market", "wait 2", "show"));
            Assert.DoesNotContain("k_tutorial", Session.Do("press Choose", "click Exit", "click Bank", "wait 2", "show"));
            // The overlay closes the tutorial shown, the map's off a building's square
            Assert.Contains("k_tutorial_map", Session.Do("click Exit", "click TutorialButton", "show"));
            Assert.DoesNotContain("k_tutorial", Session.Do("click ClickOverlay", "show"));
        }
    }
}
