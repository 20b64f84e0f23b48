/*
 * A component with no members of its own beyond its base class.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CKeyboardInputController : CMonoBehaviour {
    }
}
