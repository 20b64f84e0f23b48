/*
 * Caches Animator parameter hashes as static fields, so callers pass an int to Animator calls
 * instead of a name string. Each hash is computed once, when the class is first used.
 */
using UnityEngine;

namespace CraftingDead {
    public static class Animations {
        public static readonly int Idle = Animator.StringToHash("Idle");
        public static readonly int Walk = Animator.StringToHash("Walk");
        public static readonly int Attack = Animator.StringToHash("Attack");
        public static readonly int Run = Animator.StringToHash("Run");
        public static readonly int Eat = Animator.StringToHash("Eat");
        public static readonly int Swing = Animator.StringToHash("Swing");
        public static readonly int Dig = Animator.StringToHash("Dig");
        public static readonly int Shoot = Animator.StringToHash("Shoot");
        public static readonly int Throw = Animator.StringToHash("Throw");
        public static readonly int Climb = Animator.StringToHash("Climb");
        public static readonly int Climbing = Animator.StringToHash("Climbing");
    }
}
