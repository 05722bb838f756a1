using System;
using System.IO;
using System.Linq;
using Game;
using Inputs;
using Level;
using Menus;
using Players;
using Start;
using Types;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>A fresh run of the game as the start runs it, with its data in a folder of its own.</summary>
    public static class Session
    {
        public static void Start(string firstScene = "Bootstrap", params string[] args)
        {
            EngineLoop.Reset();
            Utils.Console.PC.ClearReceivers();
            GameSparks.Core.GS.Disconnect();
            var data = Path.Combine(Path.GetTempPath(), "nttr-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("NTTR_DATA", data);
            PlayerPrefs.Reload();
            Scenes.RegisterAll(args);
            SceneManager.LoadScene(firstScene);
            EngineLoop.Run(1f);
        }

        /// <summary>Runs console commands as a player types them; returns what the console printed.</summary>
        public static string Do(params string[] commands) =>
            string.Join("\n", commands.Select(ConsoleDevice.Execute));

        /// <summary>A fresh engine with the Game object the menu leaves (local players, and the CPU when asked), then
        /// the game scene; the tutorials are off unless asked for.</summary>
        public static LevelManager StartGame(int humans, bool cpu, bool tutorials, Action<string> log)
        {
            SceneManager.Register("Empty", () => { });
            Start("Empty");
            Debug.Output = log;
            PlayerPrefs.SetInt("Tutorial", tutorials ? 1 : 0);
            InputOverlord.MouseEnabled = true;
            var game = new GameObject("Game") { tag = "Game" }.AddComponent<GameManager>();
            var settings = new GameObject("Settings") { tag = "Settings" };
            settings.transform.SetParent(game.transform);
            var settingsWindow = new GameObject("SettingsWindow");
            settingsWindow.SetActive(false);
            settingsWindow.transform.SetParent(settings.transform);
            settingsWindow.AddComponent<SettingsMenu>();
            game.PlayerCount = humans;
            game.CreateLocalPlayers();
            for (int i = 0; i < humans; i++)
            {
                game.PlayerShepherd.GetPlayers()[i].AvatarType = (AvatarType)i;
            }
            if (cpu)
            {
                game.IsAiGame = true;
                var player = new Player
                {
                    Id = "cpu", PeerId = -9, Name = "CPU Player", AvatarType = AvatarType.CookPaulinho, IsHuman = false, Order = humans
                };
                player.Wallet.AddFunds(200);
                game.PlayerShepherd.AddPlayer(player);
                game.PlayerCount++;
            }
            SceneManager.LoadScene("Main - 2D");
            EngineLoop.Run(1f);
            return GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>();
        }
    }
}
