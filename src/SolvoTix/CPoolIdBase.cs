using System;
using UnityEngine;

namespace SolvoTix
{
	/// <summary>
    /// třída pro pooly s ID
    /// </summary>
    public abstract class CPoolIdBase : CExtendedMonoBehaviour
	{
        [SerializeField]
        [Tooltip("počet instancí, které budou vytvořeny")]
        private int poolSize = 1;

		/// <summary>
        /// počet instancí, které budou vytvořeny
        /// </summary>
		public int PoolSize
		{
			get {
				return poolSize;
			}
		}
        
        /// <summary>
        /// Získá enum id
        /// </summary>
        public abstract Enum GetEnumId();

       
        private CIPoolable[] poolables;


       private void Awake()
        {
            // Collected once here, including this object and, by default, only active children;
            // parts added or activated later are not returned to the pool.
            poolables = GetComponentsInChildren<CIPoolable>();
        }

        /// <summary>
        /// vrátí objekt a všechny childy zpět do poolu
        /// </summary>
        public void OnReturnToPool()
        {
            // poolables is set in Awake, so calling this before Awake throws.
            for (var i = 0; i < poolables.Length; i++)
            {
                poolables[i].OnReturToPool();
            }
        }
    }
}
