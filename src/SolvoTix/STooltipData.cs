namespace SolvoTix
{
    /// <summary>
    /// Jedna napoveda ve fronte <see cref="CTooltipController"/>
    /// </summary>
    public struct STooltipData
    {
        /// <summary>
        /// Text napovedy
        /// </summary>
        public string text;
        /// <summary>
        /// Doba zobrazeni v sekundach
        /// </summary>
        public float time;

        public STooltipData(string pText, float pTime)
        {
            text = pText;
            time = pTime;
        }
    }
}
