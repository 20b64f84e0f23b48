using System;

namespace SolvoTix
{
    /// <summary>
    /// Menu s enum ID pro <see cref="CMenuManager2"/>
    /// </summary>
    public abstract class CMenuIdBase : CExtendedMonoBehaviour
    {
        /// <summary>
        /// Ziska enum id menu
        /// </summary>
        public abstract Enum GetEnumId();

        /// <summary>
        /// Ziska enum id nadrazeneho menu; opening this menu from its parent keeps the parent open.
        /// </summary>
        public abstract Enum GetEnumParentId();
    }
}
