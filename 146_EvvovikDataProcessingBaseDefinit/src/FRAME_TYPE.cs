namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum FRAME_TYPE
    {
        FT_UNKNOWN,
        FT_EMPTY,
        FT_DARK,
        FT_XRAY,
        FRAME_TYPE_FLUORO,
        FRM_TYPE_DCS,
        FRM_TYPE_PREDARK,
        Grid,
        /// <summary>
        /// Counts the members before it, 8, so it must stay last.
        /// </summary>
        FT_COUNT
    }
}
