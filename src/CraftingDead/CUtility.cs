namespace CraftingDead {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// Rotation maths shared by the block meshes and models, the ring order for nearby chunk
	/// columns, and resolving a ray hit to the thing that takes the damage.
	/// </summary>
	public static class CUtility {
		/// <summary>
		/// Euler angles of a quarter turn about Y; negated it turns the other way.
		/// </summary>
		public static readonly Vector3 rotateYPlus90 = new Vector3(0F, 90F, 0F);

		/// <summary>
		/// A hit with nothing in it: no collider, no point.
		/// </summary>
		public static readonly RaycastHit emptyHit = new RaycastHit();

		/// <summary>
		/// Rotates a corner given relative to the block centre, so the result is added to the
		/// centre. Same turn as CBlock's neighbour lookup, so a face drawn for a neighbour offset
		/// ends up on the side where that neighbour is checked.
		/// </summary>
		public static Vector3 Rotate(float x, float y, float z, ref SDirectionInfo pDirection) {
			return (Rotate(new Vector3(x, y, z), pDirection));
		}

		/// <summary>
		/// Yaw from the block direction (Right 90, Back 180, Left 270, else 0) and the X/Z tilts in
		/// degrees, as Quaternion.Euler(tiltX, yaw, tiltZ). The unturned case returns the vector as
		/// it is, avoiding float error.
		/// </summary>
		public static Vector3 Rotate(Vector3 pVector, SDirectionInfo pDirection) {
			float yaw = ConvertDirectionIntoFloat(pDirection.blockDirection);
			if (yaw == 0F && pDirection.blockRotationX == ERotation.R0 && pDirection.blockRotationZ == ERotation.R0) {
				return (pVector);
			}
			return (Quaternion.Euler((int)pDirection.blockRotationX, yaw, (int)pDirection.blockRotationZ) * pVector);
		}

		public static Vector3 RotateVector(Vector3 pVector, Vector3 pEulerAngles) {
			return (Quaternion.Euler(pEulerAngles) * pVector);
		}

		public static Vector3 RotateVectorAroundPivot(Vector3 pPoint, Vector3 pPivot, Vector3 pEulerAngles) {
			return (Quaternion.Euler(pEulerAngles) * (pPoint - pPivot) + pPivot);
		}

		/// <summary>
		/// Yaw in degrees: Right 90, Back 180, Left 270; Front and every other value 0.
		/// </summary>
		public static float ConvertDirectionIntoFloat(EDirection pDirection) {
			switch (pDirection) {
				case EDirection.Right:
					return (90F);
				case EDirection.Back:
					return (180F);
				case EDirection.Left:
					return (270F);
				default:
					return (0F);
			}
		}

		/// <summary>
		/// The square of (2 * pRange + 1)^2 positions around pCenter: pCenter first, then ring by
		/// ring outward, so nearer positions always come before farther ones.
		/// </summary>
		public static CPosition2[] GetNearPositionsToRange(CPosition2 pCenter, int pRange) {
			CPosition2[] positions = new CPosition2[(2 * pRange + 1) * (2 * pRange + 1)];
			int index = 0;
			positions[index++] = pCenter;
			for (int ring = 1; ring <= pRange; ring++) {
				for (int x = -ring; x <= ring; x++) {
					for (int y = -ring; y <= ring; y++) {
						// Only the edge of this ring; the inner cells came with the smaller rings.
						if (Math.Abs(x) == ring || Math.Abs(y) == ring) {
							positions[index++] = new CPosition2(pCenter.x + x, pCenter.y + y);
						}
					}
				}
			}
			return (positions);
		}

		/// <summary>
		/// An NPC or the player when the hit collider belongs to one; otherwise the block in the
		/// cell just behind the hit face (the rounding CHandPicker uses), where a part of a
		/// multi-cell object answers with its parent, which owns the health. Damageable and handler
		/// stay null when that cell is empty, and everything is null for a hit without a collider.
		/// </summary>
		public static DamagedObjectInfo GetDamagedObjectInfo(RaycastHit pHit, CWorld pWorld) {
			if (pHit.collider == null) {
				return (DamagedObjectInfo.none);
			}
			CNpcBase npc = pHit.collider.GetComponentInParent<CNpcBase>();
			if (npc != null) {
				return (new DamagedObjectInfo { damageable = npc, gameObject = npc.gameObject, damageHandler = npc.damageHandler });
			}
			CPlayerManager player = pHit.collider.GetComponentInParent<CPlayerManager>();
			if (player != null) {
				return (new DamagedObjectInfo { damageable = player, gameObject = player.gameObject, damageHandler = player.damageHandler });
			}
			DamagedObjectInfo info = new DamagedObjectInfo { gameObject = pHit.collider.gameObject };
			CPosition3 blockPosition = new CPosition3(
				Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20),
				Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20),
				Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20));
			CBlock block = pWorld.GetBlock(blockPosition, true);
			if (block != null) {
				if (block.parentBlock != null) {
					block = block.parentBlock;
				}
				info.damageable = block;
				info.damageHandler = block.DamageHandler;
			}
			return (info);
		}

		/// <summary>
		/// Pairs two parallel save lists by index; both must have the same length and the keys
		/// must be distinct.
		/// </summary>
		public static Dictionary<TKey, TValue> CreateDictionary<TKey, TValue>(List<TKey> pKeys, List<TValue> pValues, IEqualityComparer<TKey> pComparer) {
			Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(pKeys.Count, pComparer);
			for (int i = 0; i < pKeys.Count; i++) {
				dictionary.Add(pKeys[i], pValues[i]);
			}
			return (dictionary);
		}
	}
}
