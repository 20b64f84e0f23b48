using System;
using System.IO;
using CraftingDead;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>The start: does Unity's part (data folders, scenes, frames) and reads typed commands from
    /// stdin, one per line, until EOF or quit.</summary>
    public static class Program
    {
        public const string DataVariable = "CRAFTINGDEAD_DATA";

        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable(DataVariable);
            string scene = Scenes.MainMenu;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: Host [--data DIR] [--scene MainMenu|MainGameCS]   (commands on stdin; " + DataVariable + " also sets DIR)");
                    return 2;
                }
            }
            Start(string.IsNullOrEmpty(data) ? "savedata" : data, scene);

            Console.WriteLine("Commands: click NAME | type NAME TEXT | slide NAME VALUE | toggle NAME on|off | key KEYCODE [FRAMES] | touch X Y [FRAMES] | look DX DY | move H V [FRAMES] | wheel [-]NOTCHES | wait FRAMES | screen | quit");
            Commands.Screen(Console.Out);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!Commands.Run(line, Console.Out) || Application.quitRequested) break;
                Console.Out.Flush();
            }
            Quit();
            return 0;
        }

        /// <summary>Sets the data folders, registers the scenes and loads the build's first scene: the main
        /// menu, or MainGameCS for the map editor's build (nothing in the code loads it first), with that
        /// build's assets (see MapBuild).</summary>
        public static void Start(string dataFolder, string firstScene = Scenes.MainMenu)
        {
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            string assets = FindAssets();
            if (assets != null) Application.dataPath = assets;
            else Debug.LogWarning("No Assets/Resources folder found above " + Directory.GetCurrentDirectory() + " or " + AppContext.BaseDirectory);
            Scenes.Register();
            Resources.Register("CConfigDebug", firstScene == Scenes.MainGameCS ? MapBuild(assets) : null);
            SceneManager.LoadScene(firstScene);
            Commands.Step(2);
        }

        /// <summary>What the map editor's build brings: its bundled map (Assets/StreamingAssets/Maps), put into
        /// the data folder's Maps/ when that holds none, and its debug settings asset, returned: gameMode
        /// EditorMap, every other field at the code's default. The main menu's build has no such asset.</summary>
        static CConfigDebug MapBuild(string assets)
        {
            string maps = Path.Combine(Application.persistentDataPath, "Maps");
            if (assets != null && !File.Exists(Path.Combine(maps, "world")))
            {
                Directory.CreateDirectory(maps);
                foreach (var file in Directory.GetFiles(Path.Combine(assets, "StreamingAssets", "Maps")))
                    File.Copy(file, Path.Combine(maps, Path.GetFileName(file)), true);
            }
            var settings = ScriptableObject.CreateInstance<CConfigDebug>();
            settings.gameMode = CCraftingDead.EGameMode.EditorMap;
            return settings;
        }

        /// <summary>Closing the app: OnApplicationQuit, then every object is destroyed (OnDestroy: the save
        /// writer finishes its queue, settings are flushed).</summary>
        public static void Quit()
        {
            if (!Application.quitRequested) Application.Quit();
            Engine.Reset();
            PlayerPrefs.Save();
        }

        /// <summary>The nearest Assets folder holding Resources, upwards from the current directory, else from the program's folder.</summary>
        public static string FindAssets()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string assets = Path.Combine(dir.FullName, "Assets");
                    if (Directory.Exists(Path.Combine(assets, "Resources"))) return assets;
                }
            }
            return null;
        }
    }
}
