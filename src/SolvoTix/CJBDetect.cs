/*
 * Jailbreak flag that always reads false; no check runs here.
 */
using UnityEngine;

namespace SolvoTix
{
    public class CJBDetect
    {
        public static bool hasJailbreak
        {
            get { return false; }
        }
    }
}
