/*
 * Reconstruction kind: Default, PatientScan or TechnicalScan, numbered zero to two.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum ReconstructionMode
    {
        Default,
        PatientScan,
        TechnicalScan
    }
}
