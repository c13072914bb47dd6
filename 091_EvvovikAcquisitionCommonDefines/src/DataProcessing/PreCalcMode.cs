/*
 * Three-state pre-calculation switch whose zero value is Default.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum PreCalcMode
    {
        Default,
        On,
        Off
    }
}
