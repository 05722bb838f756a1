// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by name (the start registers them); loading
// one destroys every object not kept with DontDestroyOnLoad, runs the builder, wakes what it made, then fires sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static Scene _active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers the builder that makes a scene's objects, as the scene file did.</summary>
        public static void Register(string name, Action build) => _scenes[name] = build;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string name) => EngineLoop.AtEndOfFrame(() => Load(name));

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var operation = new AsyncOperation();
            EngineLoop.AtEndOfFrame(() =>
            {
                Load(name);
                operation.isDone = true;
            });
            return operation;
        }

        private static void Load(string name)
        {
            if (!_scenes.TryGetValue(name, out var build))
                throw new ArgumentException($"Scene '{name}' is not registered");
            foreach (var go in GameObject.All.Where(g => g.transform.parent == null && !g.KeepOnLoad).ToList())
                go.DestroyNow();
            var before = new HashSet<GameObject>(GameObject.All);
            _active = new Scene { name = name };
            EngineLoop.LoadingScene = true;
            try
            {
                build();
            }
            finally
            {
                EngineLoop.LoadingScene = false;
            }
            foreach (var go in GameObject.All.Where(g => !before.Contains(g) && (g.transform.parent == null || before.Contains(g.transform.parent.gameObject))).ToList())
                go.Activate();
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
