/*
 * Passes attack, shoot, bow-reset and damage-enable calls on to the shared hand picker cached in
 * Awake.
 */
using SolvoTix;

namespace CraftingDead
{
	public class CWeapon : CMonoBehaviour
	{
		CHandPicker handPicker;

		void Awake()
		{
			handPicker = CInGameController.Instance.handPicker;
		}

		public void Attack()
		{
			handPicker.Attack();
		}

		public void Shoot()
		{
			handPicker.Shoot();
		}

		public void ResetBow()
		{
			handPicker.ResetBow();
		}

		public void EnableDamage()
		{
			handPicker.EnableDamage();
		}
	}
}
