namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specifies the ad position of a <see cref="BannerView"/> measured from a physical display's
    /// screen coordinate space. (0,0) is the top left corner of the physical display.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Top is 0 and the rest follow in order: Bottom is 1, through BottomRight at 5.
        /// </summary>
        Top = 0,

        /// <summary>
        /// Places ad at the bottom center of the screen.
        /// </summary>
        Bottom,

        TopLeft,

        TopRight,

        BottomLeft,

        BottomRight,
    }
}
