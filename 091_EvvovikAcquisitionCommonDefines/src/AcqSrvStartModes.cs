/*
 * Modes the acquisition server can start in, numbered from zero.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum AcqSrvStartModes
    {
        PatientExposure = 0,
        Service = 1,
        Development = 2
    }
}
