namespace SolvoTix
{
    /// <summary>
    /// Ktere objekty kontroluje <see cref="CAssert.AutoCheck{T}"/>
    /// </summary>
    public enum EObjectsToCheck
    {
        /// <summary>
        /// Vsechny objekty
        /// </summary>
        All,
        /// <summary>
        /// Objects taken from a parent are not checked.
        /// </summary>
        NotFromParent
    }
}
