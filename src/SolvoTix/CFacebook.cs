using Facebook.Unity;

namespace SolvoTix
{
    /// <summary>
    /// Facebook SDK
    /// </summary>
    public class CFacebook
    {
        /// <summary>
        /// Inicializuje SDK
        /// </summary>
        /// <returns>this</returns>
        public CFacebook Init()
        {
            if (!FB.IsInitialized)
                FB.Init();
            return this;
        }
    }
}
