// Stand-in of the Unity engine: scenes are built by a builder the host registers; LoadScene destroys
// the scene (not what was kept with DontDestroyOnLoad) at the end of the frame and builds it again.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active;

        /// <summary>The host registers a scene's builder and opens it.</summary>
        public static void Register(string name, Action build)
        {
            builders[name] = build;
            Build(name);
        }

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        public static void LoadScene(string name) { Engine.pendingScene = name; }

        internal static void Build(string name)
        {
            active = name;
            builders[name]();
        }
    }
}
