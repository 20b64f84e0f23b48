using UnityEngine;

namespace CraftingDead
{
    public class CPlayerCollisionController : CMonoBehaviour
    {
        private void OnTriggerEnter(Collider pCollider)
        {
            CEnemyNpc aenemy = pCollider.GetComponent<CEnemyNpc>();
            
            // Any enemy entering the player's trigger turns to face the player's position.
            if (aenemy.IsNotNull())
            {
                aenemy.SetLookingDirection(transform.position);
			}
        }
    }
}
