namespace GoogleMobileAds.Api
{
    // Define the position of a banner or rectangle ad.
    public enum AdPosition
    {
        /// <summary>
        /// Top is value 0, so an unset AdPosition field means Top.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    };
}
