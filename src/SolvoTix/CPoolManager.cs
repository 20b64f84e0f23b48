/*
 * Builds one CResourcesPool per configured prefab, keyed by the enum id read from the prefab's
 * CPoolIdBase component, then serves Get and Return by that enum. Init must run before Get or
 * Return, since it fills the dictionary. Return uses the id on the returned object itself to find
 * its pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
    [Serializable]
    public class CPoolManager
    {
        #region Editor Var

        [SerializeField, Tooltip("Prefaby k instancování")]
        private CPoolIdBase[] prefabs;
        [SerializeField, Tooltip("Transform pod kterým jsou všechny pooly")]
        private Transform poolHolder;
        #endregion

        /// <summary>
        /// Keys are boxed enums, so a lookup matches only when both the enum type and the value are
        /// equal.
        /// </summary>
        private Dictionary<Enum, CResourcesPool> poolDatabase = new Dictionary<Enum, CResourcesPool>();

        public void Init()
        {
            for (int i = 0; i < prefabs.Length; i++)
            {
                CPoolIdBase poolIdComp = prefabs[i].GetComponent<CPoolIdBase>();

                // Size 1 is kept only when the prefab has no CPoolIdBase component.
                int poolSize = 1;
                Enum id = null;

                if (poolIdComp)
                {
                    poolSize = poolIdComp.PoolSize;
                    id = poolIdComp.GetEnumId();
                    // Id 0 is reported as an error, yet the pool is still added below.
                    if (Convert.ToInt32(id) != 0)
                    {
                        if (poolDatabase.ContainsKey(id))
                            Debug.LogError("Duplicitní klíč v poolu");
                    }
                    else
                    {
                        Debug.LogError("Na prefabu " + prefabs[i].name + " je id 0!");
                    }

                }
                else
                {
                    Debug.LogError("Prefab " + prefabs[i].name + " nemá komponentu nesoucí id poolu!");
                }

                poolDatabase.Add(id, new CResourcesPool(prefabs[i].gameObject, poolSize, poolHolder));
            }

            // The prefab references are released once each pool holds its own.
            prefabs = null;
        }

        public void Return(GameObject pChild, bool pReturnToPoolHolderParent = false)
        {
            CPoolIdBase poolObj = pChild.GetComponent<CPoolIdBase>();

            if (poolObj)
            {
                CResourcesPool poolDb;
                if (poolDatabase.TryGetValue(poolObj.GetEnumId(), out poolDb))
                {
                    // OnReturnToPool runs while the object is still active, before the pool
                    // deactivates it.
                    poolObj.OnReturnToPool();
                    // Optional reparent to the common holder, for objects moved elsewhere while in
                    // use.
                    if (pReturnToPoolHolderParent)
                        poolObj.transform.SetParent(this.poolHolder);
                    poolDb.Return(pChild);
                }
                else
                {
                    Debug.Log("Objekt není napoolovaný");
                }
            }
            else
            {
                Debug.Log("Objekt který ničím nemá komponentu poolu");
            }
        }

        public T Get<T>(Enum pIdentificator) where T : UnityEngine.Object
        {
            CResourcesPool poolDb;

            // Returns component T of an activated pooled instance, or null after an error log when
            // the id has no pool.
            if (poolDatabase.TryGetValue(pIdentificator, out poolDb))
            {
                return poolDb.Get<T>();
            }

            Debug.LogError("Identifikátor '" + pIdentificator + "' ve seznamu poolů neexisuje, nebo je ve prázdný!");

            return null;
        }
    }
}
