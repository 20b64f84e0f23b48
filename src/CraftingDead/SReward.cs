/*
 * Serializable drop entry: item type, piece count, and a chance held to 0 to 1 by the inspector
 * slider.
 */
using System;
using UnityEngine;

namespace CraftingDead
{
	[Serializable]
	public struct SReward
	{
		[Tooltip("Typ itemu")]
		public EBlockType type;
		[Tooltip("Pocet kusov")]
		public int amount;
		[Tooltip("Pravdepodobnost, ze spadne"), Range(0f, 1f)]
		public float probability;
	}
}
