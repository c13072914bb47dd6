/*
 * Three-state gap correction switch whose zero value is Default.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum GapCorrectionMode
    {
        Default,
        On,
        Off
    }
}
