/*
 * Omega processing option; implicit values run from Default at 0 to IgnoreOmega at 10.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum OmegaMode
    {
        Default,
        Off,
        PatientScan,
        TechnicalScan,
        UseOmega,
        OmegaOnOriginal,
        OmegaOnFiltered,
        LinearSample,
        LinearPan,
        Pan,
        IgnoreOmega
    }
}
