using System;
using System.Collections.Generic;

namespace SolvoTix
{
    /// <summary>
    /// Logovani do konzole pres <see cref="UnityEngine.Debug"/>.
    /// <para>Messages with a category (tag) are written only once the category has been enabled by
    /// <see cref="SetEnableLogging"/>; all other messages are always written. Safe to call from worker
    /// threads.</para>
    /// </summary>
    public static class CDebug
    {
        private static readonly HashSet<string> enabledCategories = new HashSet<string>();

        /// <summary>
        /// Povoli nebo zakaze logovani kategorie
        /// </summary>
        /// <param name="pCategory">Nazev kategorie (tag)</param>
        /// <param name="pEnable">Povolit</param>
        public static void SetEnableLogging(string pCategory, bool pEnable)
        {
            lock (enabledCategories)
            {
                if (pEnable)
                    enabledCategories.Add(pCategory);
                else
                    enabledCategories.Remove(pCategory);
            }
        }

        /// <summary>
        /// Zaloguje zpravu kategorie, pokud je kategorie povolena, e.g. "[NPC] Zombie died".
        /// </summary>
        public static void Log(string pCategory, string pMessage)
        {
            bool enabled;
            lock (enabledCategories)
            {
                enabled = enabledCategories.Contains(pCategory);
            }

            if (enabled)
                UnityEngine.Debug.Log("[" + pCategory + "] " + pMessage);
        }

        public static void Log(object pMessage)
        {
            UnityEngine.Debug.Log(pMessage);
        }

        public static void Log(object pMessage, UnityEngine.Object pContext)
        {
            UnityEngine.Debug.Log(pMessage, pContext);
        }

        public static void LogWarning(object pMessage)
        {
            UnityEngine.Debug.LogWarning(pMessage);
        }

        public static void LogWarning(object pMessage, UnityEngine.Object pContext)
        {
            UnityEngine.Debug.LogWarning(pMessage, pContext);
        }

        public static void LogError(object pMessage)
        {
            UnityEngine.Debug.LogError(pMessage);
        }

        public static void LogError(object pMessage, UnityEngine.Object pContext)
        {
            UnityEngine.Debug.LogError(pMessage, pContext);
        }

        public static void LogException(Exception pException, UnityEngine.Object pContext)
        {
            UnityEngine.Debug.LogException(pException, pContext);
        }
    }
}
