// Stand-in for UnityEngine.SceneManagement: LoadScene runs a scene builder registered by the host, at the start of the next frame.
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
        static string pending;
        static string active = "";

        // Not Unity: the code that builds the scene's objects, as the scene file would hold them.
        public static void RegisterScene(string name, Action builder)
        {
            builders[name] = builder;
        }

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        // Destroys what is not DontDestroyOnLoad, then runs the builder with Awake/OnEnable deferred until it returns.
        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            Engine.DestroyScene(false);
            active = name;
            Engine.BeginDefer();
            try
            {
                builders[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        internal static void ResetState()
        {
            pending = null;
            active = "";
        }
    }
}
