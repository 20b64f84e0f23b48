using System;

namespace SolvoTix
{
    /// <summary>
    /// Nastaveni singletonu odvozeneho od <see cref="CSingleton{T}"/>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CSingletonAttribute : Attribute
    {
        /// <summary>
        /// With lazy initialization the first read of Instance creates the object when the scene has
        /// none, and keeps it across scene loads.
        /// </summary>
        public bool useLazyInitialization { get; private set; }

        /// <param name="useLazyInitialization">Vytvorit objekt pri prvnim pristupu</param>
        public CSingletonAttribute(bool useLazyInitialization)
        {
            this.useLazyInitialization = useLazyInitialization;
        }
    }
}
