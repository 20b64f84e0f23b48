using UnityEngine;

namespace SolvoTix
{
    public abstract class CAudioSourceBase<TEnumCat, TEnumMusic> : CExtendedMonoBehaviour where TEnumCat : struct where TEnumMusic : struct
    {

        /// <summary>
        /// RefGetter for CSoundManager, pokud AudioSource je externí pak je tato pouze abstraktní metoda
        /// nutná pro vrácení instance SoundManageru, která je uložena v implementaci této třídy!
        /// </summary>
        /// <returns></returns>
        protected abstract CSoundManager<TEnumCat, TEnumMusic> GetManager();
        protected abstract CAudioEventBase<TEnumCat>[] GetClips();

        void Awake()
        {
            // GetClips is called on every loop pass, so it must keep returning the same array.
            this.IsAssigned(GetClips());

            for (int i = 0; i < GetClips().Length; i++)
            {
                // The manager's Init must already have run; it is the only place that creates the
                // clip table.
                GetManager().RegisterClip(GetClips()[i]);
            }
        }
    }
}
