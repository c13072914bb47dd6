namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum FRAME_TYPE
    {
        FT_UNKNOWN,
        FT_EMPTY,
        FT_DARK,
        FT_XRAY,
        FRAME_TYPE_FLUORO,
        Grid,
        /// <summary>
        /// Counts the members before it, 6, so it must stay last.
        /// </summary>
        FT_COUNT
    }
}
