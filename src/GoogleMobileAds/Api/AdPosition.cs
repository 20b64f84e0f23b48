namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Members carry no explicit values. Top is 0, so a default AdPosition is Top, and BottomRight
    /// is 5.
    /// </summary>
    public enum AdPosition
    {
        // Positions the banner horizontally at the top of the screen.
        Top,
        // Positions the banner horizontally at the bottom of the screen.
        Bottom,
        // Positions the banner horizontally and vertically on the top left of the screen.
        TopLeft,
        // Positions the banner horizontally and vertically on the top right of the screen.
        TopRight,
        // Positions the banner horizontally and vertically on the bottom left of the screen.
        BottomLeft,
        // Positions the banner horizontally and vertically on the bottom right of the screen.
        BottomRight
    }
}
