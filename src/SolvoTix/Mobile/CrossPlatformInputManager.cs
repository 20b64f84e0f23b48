using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix.Mobile
{
    /// <summary>
    /// Vstup nezavisly na platforme.
    /// <para>On the desktop platform an axis is read from <see cref="Input"/>; on the touch platform
    /// it is the virtual axis that the on-screen controls (<see cref="Joystick"/>) set.</para>
    /// </summary>
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> virtualAxes = new Dictionary<string, float>();

        /// <summary>
        /// True while the touch controls are used.
        /// </summary>
        private static bool mobileInput;

        /// <summary>
        /// Vybere ovladani: touch when pMobile is set or the build targets a mobile platform,
        /// otherwise desktop.
        /// </summary>
        public static void SetPlatform(bool pMobile)
        {
#if UNITY_ANDROID || UNITY_IOS
            mobileInput = true;
#else
            mobileInput = pMobile;
#endif
        }

        /// <summary>
        /// Hodnota osy, e.g. "Horizontal" or "Mouse X".
        /// </summary>
        public static float GetAxis(string pName)
        {
            if (!mobileInput)
                return Input.GetAxis(pName);

            float value;
            return virtualAxes.TryGetValue(pName, out value) ? value : 0f;
        }

        /// <summary>
        /// Nastavi virtualni osu dotykoveho ovladani
        /// </summary>
        public static void SetVirtualAxis(string pName, float pValue)
        {
            virtualAxes[pName] = pValue;
        }
    }
}
