using System;
using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Save record of one NPC. A class, since each NPC fills and hands back the same instance.
	/// </summary>
	[Serializable]
	public class CSerializedNPC
	{
		public Vector3 velocity;
		public EMovingState state;
		public short health;
		public short armor;
		public Quaternion rotation;
		public Vector3 position;
		public ENpcType type;
		/// <summary>
		/// Set only by spiders, for their climbing state.
		/// </summary>
		public bool climb;
	}
}
