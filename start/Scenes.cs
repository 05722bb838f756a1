// The scenes of the build, registered by name as Unity's build settings listed them, with the project settings that
// the scene files and the Input Manager asset held.
using System;
using Inputs;
using Rewired;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Scenes
    {
        /// <summary>"--cheats": the Level's CheatManager takes its typed codes, and the PorcelainConsole shows its lines.</summary>
        public static bool Cheats { get; private set; }

        /// <summary>"--ai-tester": the menu holds the AiTester, which plays the shipped CPU brains.</summary>
        public static bool AiTester { get; private set; }

        /// <summary>"--card-tester": the game scene holds the card test objects (CardTester, CardChecklist, Initializer).</summary>
        public static bool CardTester { get; private set; }

        public static void RegisterAll(string[] args)
        {
            Cheats = Array.IndexOf(args, "--cheats") >= 0;
            AiTester = Array.IndexOf(args, "--ai-tester") >= 0;
            CardTester = Array.IndexOf(args, "--card-tester") >= 0;
            SceneManager.Register("Bootstrap", BootstrapScene.Build);
            SceneManager.Register("Menu", MenuScene.Build);
            SceneManager.Register("Main - 2D", GameScene.Build);
            ReInput.Actions["Choose"] = PlayerAction.Choose;
            ReInput.Actions["Pause"] = PlayerAction.Pause;
            ReInput.Actions["HoverEvent"] = PlayerAction.HoverEvent;
            ReInput.Actions["MoveUp"] = PlayerAction.MoveUp;
            ReInput.Actions["MoveDown"] = PlayerAction.MoveDown;
            ReInput.Actions["Log"] = PlayerAction.Log;
            ReInput.Actions["OpenTutorial"] = PlayerAction.OpenTutorial;
            ReInput.MouseButtons[PlayerAction.HoverEvent] = 0;
        }
    }
}
