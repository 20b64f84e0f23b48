/*
 * Reports a device as hacked exactly when the Android root check returns true.
 */
using UnityEngine;

namespace SolvoTix
{
    public class CHacker
    {
        public static bool IsDeviceHacked()
        {
            bool isHacked = false;
            isHacked = CAndroidRoot.IsDeviceRooted();
            return isHacked;
        }
    }
}
