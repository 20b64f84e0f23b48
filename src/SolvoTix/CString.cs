namespace SolvoTix
{
    /// <summary>
    /// Kesovane retezce, aby se nealokovaly znovu
    /// </summary>
    public static class CString
    {
        /// <summary>
        /// Two-digit numbers "00" to "59", indexed by the number, e.g. NUMBER[7] is "07"; enough for
        /// hours, minutes and seconds of a clock.
        /// </summary>
        public static readonly string[] NUMBER = CreateNumbers(60);

        private static string[] CreateNumbers(int pCount)
        {
            string[] numbers = new string[pCount];
            for (int i = 0; i < pCount; i++)
            {
                numbers[i] = i.ToString("00");
            }
            return numbers;
        }
    }
}
