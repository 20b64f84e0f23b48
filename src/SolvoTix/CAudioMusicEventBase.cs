using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Zakladni tridy pro obsluhu hudebnich zaznamu.
    /// </summary>
    public abstract class CAudioMusicEventBase<TEnumMusic>: CAudioClipBase where TEnumMusic : struct
    {
        /// <summary>
        /// Each music asset reports its own identifier from TEnumMusic.
        /// </summary>
        public abstract TEnumMusic GetMusicId();

        protected CAudioMusicEventBase() { }
    }
}
