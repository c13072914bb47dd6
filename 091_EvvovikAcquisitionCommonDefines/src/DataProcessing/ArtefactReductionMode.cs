/*
 * Selects how artefact reduction is applied; Default, the first member, is zero.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum ArtefactReductionMode
    {
        Default,
        Off,
        MAR,
        CBAR
    }
}
