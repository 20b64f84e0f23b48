using System;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	[Serializable]
	public struct WeaponInfo
	{
		[Tooltip("Hodnota damage")]
		public int damage;
		[Tooltip("Typ zbrane")]
		public EWeaponType type;
		[Tooltip("Rychlost utoceni")]
		public float speed;
		[Tooltip("Sila odhodenia")]
		public float force;

		/// <summary>
		/// Argument order is damage, type, force, speed, while the fields are declared with speed
		/// before force.
		/// </summary>
		public WeaponInfo(int pDamage, EWeaponType pType, float pForce = 0f, float pSpeed = 0.15f)
		{
			damage = pDamage;
			type = pType;
			speed = pSpeed;
			force = pForce;
		}
		
		/// <summary>
		/// Source is optional; without it the damage carries no attacker information.
		/// </summary>
		public DamageInfo CreateDamageInfo(DamageSource? pSource = null)
		{
			return new DamageInfo(damage, type, force, pSource);
		}

		public DamageInfo CreateDamageInfo(Transform pSource, Transform pWeapon, IDamageable pDamageable)
		{
			return new DamageInfo(damage, type, force, new DamageSource(pSource, pWeapon, pDamageable));
		}

		public DamageInfo CreateDamageInfo(Transform pTransform, IDamageable pDamageable)
		{
			return new DamageInfo(damage, type, force, new DamageSource(pTransform, pDamageable));
		}
	}

	public static class CConfigWeapons
	{
		/// <summary>
		/// Weapons not listed here are not found by GetWeaponInfo. Hand entries use a much larger
		/// speed value than the 0.15 default.
		/// </summary>
		private static readonly Dictionary<EBlockType, WeaponInfo> weaponDamages = 
			new Dictionary<EBlockType, WeaponInfo>(new EBlockTypeComparer())
			{
				{ EBlockType.WoodenHammer, new WeaponInfo(4, EWeaponType.Hammer, 0.2f, 0.15f) },
				{ EBlockType.WoodenShovel, new WeaponInfo(3, EWeaponType.Pickaxe, 0.15f, 0.15f) },
				{ EBlockType.WoodenExcavator, new WeaponInfo(4, EWeaponType.Shovel, 0.25f, 0.15f) },
				{ EBlockType.WoodenAxe, new WeaponInfo(4, EWeaponType.Axe, 0.2f, 0.15f) },
				{ EBlockType.NormalHand, new WeaponInfo(4, EWeaponType.Hand, 0.1f, 1.0f) },
				{ EBlockType.StoneSword, new WeaponInfo(4, EWeaponType.Sharp, 0.25f, 0.15f) },
				{ EBlockType.HeavySword, new WeaponInfo(4, EWeaponType.Sharp, 0.35f, 0.15f) },

				{ EBlockType.StoneHammer, new WeaponInfo(8, EWeaponType.Hammer, 0.4f, 0.15f) },
				{ EBlockType.StoneShovel, new WeaponInfo(6, EWeaponType.Pickaxe, 0.3f, 0.15f) },
				{ EBlockType.StoneExcavator, new WeaponInfo(8, EWeaponType.Shovel, 0.5f, 0.15f) },
				{ EBlockType.StoneAxe, new WeaponInfo(8, EWeaponType.Axe, 0.4f, 0.15f) },
				{ EBlockType.StoneHand, new WeaponInfo(8, EWeaponType.Hand, 0.2f, 2.0f) },
				{ EBlockType.StoneKnife, new WeaponInfo(8, EWeaponType.Sharp, 0.5f, 0.15f) },
				{ EBlockType.StoneBroadSword, new WeaponInfo(8, EWeaponType.Sharp, 0.7f, 0.15f) },

				{ EBlockType.StoneBow, new WeaponInfo(5, EWeaponType.Hand, 0.15f, 0.15f) },
				{ EBlockType.Slingshot, new WeaponInfo(5, EWeaponType.Hand, 0.15f, 0.15f) },
				{ EBlockType.Arrow, new WeaponInfo(5, EWeaponType.Arrow, 0, 0.15f) },

				{ EBlockType.DiamondHammer, new WeaponInfo(16, EWeaponType.Hammer, 0.8f, 0.15f) },
				{ EBlockType.DiamondShovel, new WeaponInfo(12, EWeaponType.Pickaxe, 0.6f, 0.15f) },
				{ EBlockType.DiamondExcavator, new WeaponInfo(16, EWeaponType.Shovel, 1.0f, 0.15f) },
				{ EBlockType.DiamondAxe, new WeaponInfo(16, EWeaponType.Axe, 0.8f, 0.15f) },
				{ EBlockType.DiamondHand, new WeaponInfo(16, EWeaponType.Hand, 0.4f, 4.0f) },
				{ EBlockType.DiamondKnife, new WeaponInfo(16, EWeaponType.Sharp, 1.0f, 0.15f) },
				{ EBlockType.DiamondBroadSword, new WeaponInfo(16, EWeaponType.Sharp, 1.4f, 0.15f) },

				{ EBlockType.DiamondHeavyHammer, new WeaponInfo(32, EWeaponType.Hammer, 1.6f, 0.15f) },
				{ EBlockType.DiamondBloodShovel, new WeaponInfo(24, EWeaponType.Pickaxe, 1.2f, 0.15f) },
				{ EBlockType.DiamondTriExcavator, new WeaponInfo(32, EWeaponType.Shovel, 2.0f, 0.15f) },
				{ EBlockType.DiamondHeavyAxe, new WeaponInfo(32, EWeaponType.Axe, 1.6f, 0.15f) },
				{ EBlockType.DiamondRockHand, new WeaponInfo(32, EWeaponType.Hand, 0.8f, 8.0f) },
				{ EBlockType.DiamondHeavyKnife, new WeaponInfo(32, EWeaponType.Sharp, 2.0f, 0.15f) },
				{ EBlockType.DiamondBattleBroadSword, new WeaponInfo(32, EWeaponType.Sharp, 2.8f, 0.15f) },
			};

		/// <summary>
		/// Bare-hand fallback with 1 damage and no knockback.
		/// </summary>
		public static readonly WeaponInfo C_HAND_WEAPON_INFO = new WeaponInfo(1, EWeaponType.Hand, 0, 0.15f);

		/// <summary>
		/// A missing key only logs an error and returns default(WeaponInfo), with 0 damage, 0
		/// force, 0 speed and the default enum value for type, so callers never get an exception.
		/// </summary>
		public static WeaponInfo GetWeaponInfo(EBlockType pWeapon)
		{
			WeaponInfo x;
			if (!weaponDamages.TryGetValue(pWeapon, out x))
			{
				CDebug.LogError($"{pWeapon} neni v CConfigBlocks.weaponDamages");
			}

			return x;
		}
	}
}
