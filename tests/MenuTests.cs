using System.Linq;
using Game;
using Steamworks.NET;
using Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Utils.Console;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        private static GameManager Game => GameObject.FindGameObjectWithTag("Game").GetComponent<GameManager>();

        /// <summary>Clicks as a player does: each once the menu before it has animated in.</summary>
        private static string Play(params string[] names) =>
            Session.Do(names.SelectMany(name => new[] { "click " + name, "wait 1" }).ToArray());

        [Fact]
        public void ALocalGameAgainstTheCpuIsSetUpFromBootstrapToTheGameScene()
        {
            Session.Start();
            Assert.Contains("buttons: LocalGameButton, OnlineGameButton, SettingsButton, QuitButton", Session.Do("show"));
            Assert.Equal("no \"Yes\" on screen", Session.Do("click Yes"));

            Play("LocalGameButton", "Players2", "Avatar2", "Avatar1", "Medium");
            Assert.Contains("buttons: Yes, No", Session.Do("show"));
            Play("Yes");

            Assert.Equal("Main - 2D", SceneManager.GetActiveScene().name);
            var players = Game.PlayerShepherd.GetPlayers();
            Assert.Equal(new[] { AvatarType.Avatar2, AvatarType.Avatar1, AvatarType.CookPaulinho }, players.Select(p => p.AvatarType));
            Assert.False(players[2].IsHuman);
            Assert.Equal(3, Game.PlayerCount);
            Assert.Equal(DifficultyType.Medium, Game.Difficulty);
            Assert.True(Game.IsAiGame);
            Assert.Same(players[0], Game.LevelManager.PlayerManager.CurrentPlayer);
        }

        [Fact]
        public void FourPlayersGoFromTheLengthStraightToTheLoadingScreen()
        {
            Session.Start();
            Play("LocalGameButton", "Players4", "Avatar1", "Avatar2", "Avatar3", "Avatar4");
            Session.Do("click Short");
            Assert.Equal("Main - 2D", SceneManager.GetActiveScene().name);
            Assert.Equal(4, Game.PlayerCount);
            Assert.False(Game.IsAiGame);
        }

        [Fact]
        public void SettingsAndAboutOpenAndCloseOverTheMainMenu()
        {
            Session.Start();
            Session.Do("click SettingsButton");
            Assert.True(Game.SettingsVisibility);
            Assert.DoesNotContain("LocalGameButton", Session.Do("show"));

            Session.Do("click AboutButton");
            Assert.Contains("AboutScroll=0", Session.Do("show"));
            Session.Do("click CloseButton");

            Assert.False(Game.SettingsVisibility);
            Assert.Contains("buttons: LocalGameButton", Session.Do("show"));
        }

        [Fact]
        public void OnlineWithoutServicesSaysSoAndCancelLeadsBackToTheMainMenu()
        {
            string url = System.Environment.GetEnvironmentVariable("GAMESPARKS_URL");
            System.Environment.SetEnvironmentVariable("GAMESPARKS_URL", "127.0.0.1:1");
            Session.Start();
            Assert.Contains("k_mp_service_unavailable", Session.Do("click OnlineGameButton", "wait 1", "show"));
            System.Environment.SetEnvironmentVariable("GAMESPARKS_URL", url);

            Assert.Contains("buttons: LocalGameButton", Play("CancelButton") + Session.Do("show"));
        }

        [Fact]
        public void ReloadingTheMenuKeepsOneOfEachKeptObject()
        {
            Session.Start();
            var game = Game;
            SceneManager.LoadScene("Menu");
            EngineLoop.Run(1f);

            Assert.Same(game, Object.FindObjectsOfType<GameManager>().Single());
            Assert.Single(Object.FindObjectsOfType<SteamManager>());
            Assert.Single(Object.FindObjectsOfType<MrAudio>());
            Assert.Single(Object.FindObjectsOfType<PorcelainConsole>());
            Session.Do("click SettingsButton", "click CloseButton");
            Assert.Contains("buttons: LocalGameButton", Session.Do("show"));
        }

        [Fact]
        public void TheQuitButtonQuitsTheGame()
        {
            Session.Start();
            bool quit = false;
            System.Action onQuit = () => quit = true;
            Application.quitting += onQuit;
            Session.Do("click QuitButton");
            Application.quitting -= onQuit;
            Assert.True(quit);
        }
    }
}
