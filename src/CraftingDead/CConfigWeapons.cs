/*
 * Holds the damage table for weapons, tools, bows, arrows and spikes, keyed by EBlockType.
 * GetWeaponInfo looks up an item's WeaponInfo, and that struct turns its stats into a DamageInfo,
 * with a DamageSource built from whichever transforms and damageable the caller passes.
 */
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
		/// The parameters come in the order damage, type, force, speed, not in field order. Every
		/// table entry passes the 0.15 speed explicitly.
		/// </summary>
		public WeaponInfo(int pDamage, EWeaponType pType, float pForce = 0f, float pSpeed = 0.15f)
		{
			damage = pDamage;
			type = pType;
			speed = pSpeed;
			force = pForce;
		}
		
		/// <summary>
		/// All three overloads pass damage, type and force on to DamageInfo; speed is not passed.
		/// They differ only in how the DamageSource is built, and this one forwards the optional
		/// source unchanged.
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
		/// Weapons not listed here are not found by GetWeaponInfo. Each family keeps one damage
		/// type; the Iron, Gold and Dia tiers take two, three and four times the first tier's damage
		/// and force.
		/// </summary>
		private static readonly Dictionary<EBlockType, WeaponInfo> weaponDamages = 
			new Dictionary<EBlockType, WeaponInfo>(new EBlockTypeComparer())
			{
				{ EBlockType.StoneHammer, new WeaponInfo(8, EWeaponType.Hammer, 0.4f, 0.15f) },
				{ EBlockType.StonePickAxe, new WeaponInfo(6, EWeaponType.Pickaxe, 0.3f, 0.15f) },
				{ EBlockType.StoneShovel, new WeaponInfo(8, EWeaponType.Shovel, 0.5f, 0.15f) },
				{ EBlockType.StoneAxe, new WeaponInfo(8, EWeaponType.Axe, 0.4f, 0.15f) },
				{ EBlockType.StoneKnife, new WeaponInfo(8, EWeaponType.Sharp, 0.5f, 0.15f) },
				{ EBlockType.StoneSpear, new WeaponInfo(8, EWeaponType.Sharp, 0.7f, 0.15f) },

				{ EBlockType.IronHammer, new WeaponInfo(16, EWeaponType.Hammer, 0.8f, 0.15f) },
				{ EBlockType.IronPickAxe, new WeaponInfo(12, EWeaponType.Pickaxe, 0.6f, 0.15f) },
				{ EBlockType.IronShovel, new WeaponInfo(16, EWeaponType.Shovel, 1.0f, 0.15f) },
				{ EBlockType.IronAxe, new WeaponInfo(16, EWeaponType.Axe, 0.8f, 0.15f) },
				{ EBlockType.IronKnife, new WeaponInfo(16, EWeaponType.Sharp, 1.0f, 0.15f) },
				{ EBlockType.IronSpear, new WeaponInfo(16, EWeaponType.Sharp, 1.4f, 0.15f) },

				{ EBlockType.GoldHammer, new WeaponInfo(24, EWeaponType.Hammer, 1.2f, 0.15f) },
				{ EBlockType.GoldPickAxe, new WeaponInfo(18, EWeaponType.Pickaxe, 0.9f, 0.15f) },
				{ EBlockType.GoldShovel, new WeaponInfo(24, EWeaponType.Shovel, 1.5f, 0.15f) },
				{ EBlockType.GoldAxe, new WeaponInfo(24, EWeaponType.Axe, 1.2f, 0.15f) },
				{ EBlockType.GoldKnife, new WeaponInfo(24, EWeaponType.Sharp, 1.5f, 0.15f) },
				{ EBlockType.GoldSpear, new WeaponInfo(24, EWeaponType.Sharp, 2.1f, 0.15f) },

				{ EBlockType.DiaHammer, new WeaponInfo(32, EWeaponType.Hammer, 1.6f, 0.15f) },
				{ EBlockType.DiaPickAxe, new WeaponInfo(24, EWeaponType.Pickaxe, 1.2f, 0.15f) },
				{ EBlockType.DiaShovel, new WeaponInfo(32, EWeaponType.Shovel, 2.0f, 0.15f) },
				{ EBlockType.DiaAxe, new WeaponInfo(32, EWeaponType.Axe, 1.6f, 0.15f) },
				{ EBlockType.DiaKnife, new WeaponInfo(32, EWeaponType.Sharp, 2.0f, 0.15f) },
				{ EBlockType.DiaSpear, new WeaponInfo(32, EWeaponType.Sharp, 2.8f, 0.15f) },

				{ EBlockType.StoneBow, new WeaponInfo(5, EWeaponType.Hand, 0.15f, 0.15f) },
				{ EBlockType.IronBow, new WeaponInfo(10, EWeaponType.Hand, 0.3f, 0.15f) },
				{ EBlockType.GoldBow, new WeaponInfo(15, EWeaponType.Hand, 0.45f, 0.15f) },
				{ EBlockType.DiaBow, new WeaponInfo(20, EWeaponType.Hand, 0.6f, 0.15f) },

				{ EBlockType.Arrow, new WeaponInfo(5, EWeaponType.Arrow, 0, 0.15f) },
				{ EBlockType.ArrowIron, new WeaponInfo(10, EWeaponType.Arrow, 0, 0.15f) },
				{ EBlockType.ArrowGold, new WeaponInfo(15, EWeaponType.Arrow, 0, 0.15f) },
				{ EBlockType.ArrowDia, new WeaponInfo(20, EWeaponType.Arrow, 0, 0.15f) },

				{ EBlockType.WoodSpikes, new WeaponInfo(4, EWeaponType.Sharp, 0, 0.15f) },
				{ EBlockType.IronSpikes, new WeaponInfo(8, EWeaponType.Sharp, 0, 0.15f) },
				{ EBlockType.GoldSpikes, new WeaponInfo(12, EWeaponType.Sharp, 0, 0.15f) },
				{ EBlockType.DiaSpikes, new WeaponInfo(16, EWeaponType.Sharp, 0, 0.15f) },
			};

		/// <summary>
		/// Bare-hand stats: 1 damage, no knockback. They are not in the table, so use this value
		/// directly rather than GetWeaponInfo.
		/// </summary>
		public static readonly WeaponInfo C_HAND_WEAPON_INFO = new WeaponInfo(1, EWeaponType.Hand, 0, 0.15f);

		/// <summary>
		/// On a miss, TryGetValue leaves info at its default, so after the error log the caller
		/// gets a WeaponInfo with every field zero or default. GetWeaponInfo(Sand), for example,
		/// gives 0 damage.
		/// </summary>
		public static WeaponInfo GetWeaponInfo(EBlockType pWeapon)
		{
			WeaponInfo info;
			if (!weaponDamages.TryGetValue(pWeapon, out info))
			{
				CDebug.LogError($"{pWeapon} neni v CConfigWeapons.weaponDamages");
			}

			return info;
		}
	}
}
