/*
 * Holds Vector3 constants and an extension method that gets the straight-line distance between two
 * points from their per-axis differences.
 */
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Kesovane konstanty a pomocne metody pro Vector3
    /// </summary>
    public static class CVector3
    {
        /// <summary>
        /// Static readonly, so each vector is built once, when the class is initialized.
        /// </summary>
        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
        public static readonly Vector3 one = new Vector3(1f, 1f, 1f);
        public static readonly Vector3 up = new Vector3(0f, 1f, 0f);
        public static readonly Vector3 down = new Vector3(0f, -1f, 0f);
        public static readonly Vector3 left = new Vector3(-1f, 0f, 0f);
        public static readonly Vector3 right = new Vector3(1f, 0f, 0f);
        public static readonly Vector3 forward = new Vector3(0f, 0f, 1f);
        public static readonly Vector3 back = new Vector3(0f, 0f, -1f);

        /// <summary>
        /// Vzdalenost dvou bodu v prostoru (all three axes count).
        /// </summary>
        public static float Distance3D(this Vector3 pFrom, Vector3 pTo)
        {
            // Per-axis differences, e.g. from (1, 2, 2) to (0, 0, 0) they are 1, 2 and 2.
            float x = pFrom.x - pTo.x;
            float y = pFrom.y - pTo.y;
            float z = pFrom.z - pTo.z;
            // Square root of the summed squares: 1 + 4 + 4 = 9 gives 3; equal points give 0.
            return Mathf.Sqrt(x * x + y * y + z * z);
        }
    }
}
