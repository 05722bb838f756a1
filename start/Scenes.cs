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
        public static void RegisterAll(string[] args)
        {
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
