// Stand-in for the Facebook SDK's FB entry point: Init only records that it ran (no sign-in service is reached).
namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
            UnityEngine.Debug.Log("FB: initialized (stand-in, no Facebook service)");
        }
    }
}
