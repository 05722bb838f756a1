// The host's part: registers the scenes, loads the first one, runs the frame loop and reads the console commands.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            bool quit = false;
            Application.quitting += () => quit = true;
            Debug.Output = Console.WriteLine;
            Scenes.RegisterAll(args);
            SceneManager.LoadScene("Bootstrap");
            EngineLoop.Run(1f);
            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                string output = ConsoleDevice.Execute(line);
                if (output.Length > 0)
                    Console.WriteLine(output);
            }
        }
    }
}
