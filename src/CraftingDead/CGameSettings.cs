/*
 * Holds the player's settings. Render distance and touch sensitivity are written to CPlayerPrefsX
 * and saved as soon as they are set. The constructor reads the stored values and falls back to the
 * CConfigGame defaults. Because the constructor goes through the setters, it also writes the two
 * float values straight back and saves them. The audio flag is read from the key "audioEnabled",
 * but its setter only stores it in memory.
 */
namespace CraftingDead
{
    using UnityEngine;
    using SolvoTix;

    /// <summary>
    /// Třída pro uchování nastavení hry, nekonfigurovatelné hodnoty jsou v CCraftingDead
    /// </summary>
    public class CGameSettings
    {
        #region Privátní proměné
        private float _renderDistance;
        private float _touchSensitivity;
        public bool _audioEnabled;
        #endregion

        #region Veřejné proměné
        public float renderDistance
        {
            get { return _renderDistance; }
            // The preference key here is "renderDistance". Sensitivity uses the key "sensitivity",
            // which differs from its property name.
            set { _renderDistance = value; CPlayerPrefsX.SetFloat("renderDistance", value); CPlayerPrefsX.Save(); }
        }

        public float touchSensitivity
        {
            get { return _touchSensitivity; }
            set { _touchSensitivity = value; CPlayerPrefsX.SetFloat("sensitivity", value); CPlayerPrefsX.Save(); }
        }

        public bool audioEnabled
        {
            get { return _audioEnabled; }
            set { _audioEnabled = value; }
        }
        #endregion
        
        #region Metody

        /// <summary>
        /// Konstruktor třídy, inicializuje výchozí nastavení
        /// </summary>
        public CGameSettings()
        {
            renderDistance = CPlayerPrefsX.GetFloat("renderDistance", CConfigGame.Settings.C_DEFAULT_RENDER_DISTANCE);
            touchSensitivity = CPlayerPrefsX.GetFloat("sensitivity", CConfigGame.Settings.C_DEFAULT_SENSITIVITY);
            audioEnabled = CPlayerPrefsX.GetBool("audioEnabled", CConfigGame.Settings.C_DEFAULT_AUDIO_ENABLED);
        }
        #endregion
    }
}
