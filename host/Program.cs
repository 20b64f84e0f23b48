namespace Host
{
    /// <summary>The start: does the engine's part and reads typed commands (scenes come with the host issue).</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
