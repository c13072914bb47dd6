/*
 * Three-state gap image switch whose zero value is Default.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum GapImageMode
    {
        Default,
        On,
        Off
    }
}
