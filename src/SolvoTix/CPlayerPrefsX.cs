using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Rozsireni <see cref="PlayerPrefs"/>: a bool is stored as the int 1 or 0. Values reach the disk
    /// on <see cref="Save"/>.
    /// </summary>
    public static class CPlayerPrefsX
    {
        public static int GetInt(string pKey, int pDefault)
        {
            return PlayerPrefs.GetInt(pKey, pDefault);
        }

        public static void SetInt(string pKey, int pValue)
        {
            PlayerPrefs.SetInt(pKey, pValue);
        }

        public static float GetFloat(string pKey, float pDefault)
        {
            return PlayerPrefs.GetFloat(pKey, pDefault);
        }

        public static void SetFloat(string pKey, float pValue)
        {
            PlayerPrefs.SetFloat(pKey, pValue);
        }

        public static bool GetBool(string pKey, bool pDefault)
        {
            return PlayerPrefs.GetInt(pKey, pDefault ? 1 : 0) != 0;
        }

        /// <summary>
        /// Zapise vsechny hodnoty na disk
        /// </summary>
        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
