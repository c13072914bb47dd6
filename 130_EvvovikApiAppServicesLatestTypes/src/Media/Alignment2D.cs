namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    /// <summary>
    /// An enum for depict a possible 9 positions for aligning and positioning something in two dimensions
    /// </summary>
    public enum Alignment2D
    {
        /// <summary>
        /// Zero is Undefined, so an unset alignment is not a position.
        /// </summary>
        Undefined = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        CenterLeft = 4,
        CenterCenter = 5,
        CenterRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9,
        Stretch = 10
    }
}
