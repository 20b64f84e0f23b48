/*
 * Marks a collider through one public flag, IsHead, which is false by default.
 */
using UnityEngine;

namespace CraftingDead
{
    public class CNpcCollider : CMonoBehaviour
    {
        public bool IsHead = false;
    }
}
