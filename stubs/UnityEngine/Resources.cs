// Stand-in for UnityEngine.Resources and TextAsset: text assets are read from Application.dataPath/Resources/<path>.txt, other assets are registered by the host.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Not Unity: makes an asset (e.g. a prefab from Engine.CreatePrefab) loadable under path.
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (assets.TryGetValue(path, out asset)) return asset as T;
            if (typeof(T) != typeof(TextAsset)) return null;
            string file = Application.dataPath + "/Resources/" + path + ".txt";
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) } as T;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
    }
}
