// Stand-in for UnityEngine's Screen (1280x720, 160 dpi), Resolution, SleepTimeout, Cursor and the Space enum.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 160f; } }
        public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720 }; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }

        /// <summary>
        /// Does nothing here, while Unity replaces the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public enum Space
    {
        Self = 1
    }
}
