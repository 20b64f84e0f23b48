namespace SolvoTix
{
    /// <summary>
    /// Komponenta, ktera se dozvi o navratu sveho objektu do poolu (<see cref="CPoolIdBase"/>)
    /// </summary>
    public interface CIPoolable
    {
        /// <summary>
        /// Called when the object goes back to its pool.
        /// </summary>
        void OnReturToPool();
    }
}
