using System;
using System.IO;
using System.Linq;
using Start;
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
    }
}
