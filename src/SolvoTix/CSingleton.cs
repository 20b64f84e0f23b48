using System;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Singleton pattern pro MonoBehaviour.
    /// <para>A class marked [CSingletonAttribute(true)] is created on the first read of Instance and
    /// kept across scene loads; any other class is a scene singleton, registered by its Awake and
    /// unregistered by its OnDestroy, so after a scene load the new scene's instance is Instance.</para>
    /// </summary>
    public class CSingleton<T> : MonoBehaviour where T : CSingleton<T>
    {
        #region Static

        /// <summary>
        /// Read without the lock, so worker threads can reach the singleton once it exists.
        /// </summary>
        private static volatile T instance;
        private static readonly object instanceLock = new object();

        /// <summary>
        /// Vrati instanci singletonu; a lazy singleton is created on first use, a scene singleton is
        /// looked up in the scene when its Awake has not run yet. Null when there is none.
        /// </summary>
        public static T Instance
        {
            get
            {
                T current = instance;
                if (current != null)
                    return current;

                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = FindObjectOfType<T>();
                        if (instance == null && IsLazy())
                        {
                            GameObject singletonObject = new GameObject(typeof(T).Name);
                            DontDestroyOnLoad(singletonObject);
                            // Awake (and with it Init) runs inside AddComponent and registers the
                            // instance; the assignment covers an Awake that the engine defers.
                            instance = singletonObject.AddComponent<T>();
                        }
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// True while no live instance is registered; unlike Instance it never creates one.
        /// </summary>
        public static bool IsNull
        {
            get { return instance == null; }
        }

        private static bool IsLazy()
        {
            CSingletonAttribute attribute = (CSingletonAttribute) Attribute.GetCustomAttribute(typeof(T), typeof(CSingletonAttribute));
            return attribute != null && attribute.useLazyInitialization;
        }

        #endregion

        private bool inited;

        /// <summary>
        /// Default konstruktor pro singleton pattern
        /// </summary>
        protected CSingleton()
        {
        }

        /// <summary>
        /// Registers this object as the instance (a newer scene's object replaces the old one) and
        /// runs Init once.
        /// </summary>
        protected virtual void Awake()
        {
            lock (instanceLock)
            {
                instance = (T) this;
            }

            if (!inited)
            {
                inited = true;
                Init();
            }
        }

        /// <summary>
        /// Inicializace singletonu, zavola se jednou po vytvoreni
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        /// Unregisters this object, unless a newer instance has already replaced it.
        /// </summary>
        protected virtual void OnDestroy()
        {
            lock (instanceLock)
            {
                if (ReferenceEquals(instance, this))
                    instance = null;
            }
        }
    }
}
