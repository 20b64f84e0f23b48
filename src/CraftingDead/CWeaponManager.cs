using SolvoTix;

using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Has no behaviour of its own.
	/// </summary>
	public class CWeaponManager : CMonoBehaviour
	{
		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}
	}
}
