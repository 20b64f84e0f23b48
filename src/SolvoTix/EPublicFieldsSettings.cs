namespace SolvoTix
{
    /// <summary>
    /// Ktera verejna pole kontroluje <see cref="CAssert.AutoCheck{T}"/>
    /// </summary>
    public enum EPublicFieldsSettings
    {
        /// <summary>
        /// Vsechna verejna pole
        /// </summary>
        All
    }
}
