/*
 * Lists five outcome codes for a frame gap correction, each pinned to a fixed integer from 0 to 4.
 */
using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop
{
    public enum AjatFrameGapCorrectionStatus
    {
        AJAT_FGCS_OK = 0,
        AJAT_FGCS_OUTSIDE = 1,
        AJAT_FGCS_OVERLAP = 2,
        AJAT_FGCS_FAILED = 3,
        AJAT_FGCS_DUMMY = 4
    }
}
