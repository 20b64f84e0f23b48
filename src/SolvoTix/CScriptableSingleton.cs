using System;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Singleton pattern pro ScriptableObject (konfiguracni soubory).
    /// <para>The asset is loaded on the first read of Instance from the Resources path given by
    /// [CAssetPath]; when there is no such asset, an instance with the default values is made.</para>
    /// </summary>
    public class CScriptableSingleton<T> : ScriptableObject where T : CScriptableSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    CAssetPathAttribute assetPath = (CAssetPathAttribute) Attribute.GetCustomAttribute(typeof(T), typeof(CAssetPathAttribute));
                    if (assetPath != null)
                        instance = Resources.Load<T>(assetPath.path);

                    if (instance == null)
                        instance = CreateInstance<T>();
                }
                return instance;
            }
        }
    }
}
