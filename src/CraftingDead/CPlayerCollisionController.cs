/*
 * When a collider carrying CEnemyNpc enters this object's trigger, that enemy is turned to look at
 * this object's position; other colliders are ignored.
 */
using UnityEngine;

namespace CraftingDead
{
    public class CPlayerCollisionController : CMonoBehaviour
    {
        private void OnTriggerEnter(Collider pCollider)
        {
            CEnemyNpc enemy = pCollider.GetComponent<CEnemyNpc>();
            
            if (enemy.IsNotNull())
            {
                enemy.SetLookingDirection(transform.position);
			}
        }
    }
}
