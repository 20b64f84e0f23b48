/*
 * Keeps inactive instances of one prefab under a child GameObject named after the prefab's pool id
 * and placed under the given parent. Get takes the first free instance, activating it, and first
 * refills by InitialCacheSize instances, at least one, when none are free; Return deactivates an
 * instance and appends it. The free list holds only idle instances, and handed-out objects are not
 * tracked until they come back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>  
    /// Třída pro pooling asset objektů(prefabů)
    /// </summary>
    public class CResourcesPool
    {

        /// <summary>
        /// Parent given by the caller; the per-pool holder object is created under it.
        /// </summary>
        Transform parentSingleton;        
        GameObject prefab;
        List<GameObject> freeObjects = new List<GameObject>();
        /// <summary>
        /// Also the refill batch size used by Get; zero or less skips prewarming at construction.
        /// </summary>
        public int InitialCacheSize { get; private set; }
        public Transform ParentObject { get; private set; }
        /// <summary>
        /// Konstruktor poolu
        /// </summary>
        /// <param name="pPrefab">Prefab který se bude kešovat</param>
        /// <param name="pInitialCacheSize">Cache na X počet gameobjektů</param>
        /// <param name="pParentSingleton">Transform parenta o kterého se bude pool starat</param>
        public CResourcesPool(GameObject pPrefab, int pInitialCacheSize, Transform pParentSingleton)
        {
            InitialCacheSize = pInitialCacheSize;
            prefab = pPrefab;
            this.parentSingleton = pParentSingleton;

            // The holder must exist before CreateResources, because instances are instantiated
            // under it.
            CreateParentObject();

            if (InitialCacheSize > 0)
                CreateResources(InitialCacheSize);
        }             

        void CreateParentObject()
        {
            // Naming needs the prefab's CPoolIdBase component, so a prefab without it cannot be
            // pooled here.
            GameObject newPool = new GameObject
            {
                name = prefab.GetComponent<CPoolIdBase>().GetEnumId().ToString()
            };

            newPool.transform.SetParent(parentSingleton);
            ParentObject = newPool.transform;
        }

        /// <summary>
        /// Uvolnění paměti
        /// </summary>
        ~CResourcesPool()
        {
            prefab = null;
            // Drops references only; it does not touch scene objects.
            freeObjects.Clear();
        }

        public void CleanupInstance()
        {
            prefab = null;
            freeObjects.Clear();

            // Destroying the holder also destroys every free instance and any other instance still
            // parented under it.
            GameObject.Destroy(ParentObject.gameObject);
        }

        public List<GameObject> FreeObjects
        {
            get { return freeObjects; }
        }

        /// <summary>
        /// Získání objektu z poolu
        /// </summary>
        /// <returns></returns>
        public T Get<T>() where T : UnityEngine.Object
        {
            // chci objekt, ale není dostupný žádný -> vytvořím nový
            if (freeObjects.Count == 0)
                CreateResources(Mathf.Max(1, InitialCacheSize));

            // Checked again because CreateResources returns early when the prefab is null, e.g.
            // after CleanupInstance.
            if (freeObjects.Count > 0)
            {
                // Taken from the front while Return appends at the end, so the instance returned
                // earliest is reused first.
                GameObject instanceObj = freeObjects[0];
                freeObjects.RemoveAt(0);
                instanceObj.SetActive(true);

                return instanceObj.gameObject.GetComponent<T>();
            }

            return null;
        }

        /// <summary>
        /// Vrácení objetku do poolu
        /// </summary>
        /// <param name="pObject"></param>
        public void Return(GameObject pObject)
        {
            if (pObject == null)
            {
                Debug.LogWarning("You are trying return null object");
                return;
            }

            // Ignoring a repeated Return keeps one instance from being listed twice and later
            // handed out twice.
            if (freeObjects.Contains(pObject))
            {
                return;
            }

            freeObjects.Add(pObject);
            pObject.SetActive(false);
        }

        /// <summary>
        /// Vytvoření instance objektu nacachovaneho objektu
        /// </summary>        
        void CreateResources(int pNumberOfItems)
        {
            if (prefab == null)
            {
                Debug.LogWarning("Can't initialize Object poool because prefab is null");
                return;
            }

            // Counts down only to repeat pNumberOfItems times; the index itself is unused.
            for (int i = pNumberOfItems; i > 0; --i)
            {
                GameObject instanceObj = GameObject.Instantiate(prefab, this.ParentObject);
                CUtils.SetActive(instanceObj, false);
                // Suffix is the free count at creation, e.g. a prefab Bullet with two free
                // instances gives Bullet(Clone)2.
                instanceObj.name += freeObjects.Count;

                freeObjects.Add(instanceObj);
            }
        }

        /// <summary>
        /// Adds pCount inactive instances at once, instantiating at the scene root and then moving
        /// each under the holder.
        /// </summary>
        public void AddToPool(int pCount)
        {
            for (int i = 0; i < pCount; i++)
            {
                GameObject obj = GameObject.Instantiate(prefab);
                obj.SetActive(false);
                obj.name += freeObjects.Count.ToString();
                obj.transform.SetParent(this.ParentObject);
                freeObjects.Add(obj);
            }
        }
    }
}
