/*
 * Three-state auto-focus setting whose zero value is Default, not Off.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum AutoFocusMode
    {
        
        Default,
        On,
        Off
    }
}
