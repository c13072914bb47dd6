/*
 * Result codes for combined adjustment functions, from OK at 0 to ERROR at 4, with FIRST and LAST
 * markers around them.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum ADJUSTMENT_RESULT
    {
        /* results for combined functions */
        P2K_EO_ADJ_RESULT_FIRST             = 0,
        /// <summary>
        /// OK shares the value 0 with P2K_EO_ADJ_RESULT_FIRST, so the name given for 0 may be
        /// either one.
        /// </summary>
        P2K_EO_ADJ_RESULT_OK                = 0x00,
        P2K_EO_ADJ_RESULT_CHANGE_MODE       = 0x01,
        P2K_EO_ADJ_RESULT_MANUALLY          = 0x02,
        P2K_EO_ADJ_RESULT_INCLINED_COLLIMATOR = 0x03,
        P2K_EO_ADJ_RESULT_ERROR             = 0x04,

        P2K_EO_ADJ_RESULT_LAST              = 0x0FFFFFF
    }
}
