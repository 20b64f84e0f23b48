// Stand-in for UnityEngine.Application: data folders (set by the host), identifier, OpenURL (logged) and Quit (flag the host reads).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.GetFullPath("savedata");
        public static string dataPath { get; set; } = Path.GetFullPath("Assets");
        public static string bundleIdentifier { get { return "com.example.craftingdead"; } }

        // Not Unity: set by Quit; the host ends when it sees it.
        public static bool quitRequested { get; set; }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            quitRequested = true;
        }
    }
}
