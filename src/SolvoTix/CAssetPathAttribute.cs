using System;

namespace SolvoTix
{
    /// <summary>
    /// Cesta k assetu v Resources, ze ktere se nacte <see cref="CScriptableSingleton{T}"/>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CAssetPathAttribute : Attribute
    {
        /// <summary>
        /// Path under a Resources folder, without the extension.
        /// </summary>
        public string path { get; private set; }

        public CAssetPathAttribute(string pPath)
        {
            path = pPath;
        }
    }
}
