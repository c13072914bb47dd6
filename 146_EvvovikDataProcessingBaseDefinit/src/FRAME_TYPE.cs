namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum FRAME_TYPE
    {
        FT_UNKNOWN,
        FT_EMPTY,
        FT_DARK,
        FT_XRAY,
        /// <summary>
        /// Counts the members before it, 4, so it must stay last.
        /// </summary>
        FT_COUNT
    }
}
