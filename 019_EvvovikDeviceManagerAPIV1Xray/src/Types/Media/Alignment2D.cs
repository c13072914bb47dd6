namespace Evvovik.DeviceManager.API.V1.Xray.Types.Media
{
    /// <summary>
    /// Enumeration of possible alignments in two dimensions.
    /// </summary>
    public enum Alignment2D
    {
        /// <summary>
        /// The alignment is not specified.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Upper left corner.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Top center area.
        /// </summary>
        TopCenter,

        /// <summary>
        /// Upper right corner.
        /// </summary>
        TopRight,

        /// <summary>
        /// Center left area.
        /// </summary>
        CenterLeft,

        /// <summary>
        /// Center area.
        /// </summary>
        CenterCenter,

        /// <summary>
        /// Center right.
        /// </summary>
        CenterRight,

        /// <summary>
        /// Lower left corner.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Bottom center area.
        /// </summary>
        BottomCenter,

        /// <summary>
        /// Lower right corner.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Stretch to viewport size in all dimensions.
        /// </summary>
        Stretch
    }
}
