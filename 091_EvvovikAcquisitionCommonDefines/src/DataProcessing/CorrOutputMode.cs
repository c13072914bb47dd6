/*
 * Chooses which correction output is produced; PreCalcData2D carries ObsoleteAttribute but keeps
 * value three, so later members keep their numbers.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum CorrOutputMode
    {
        Default,
        Off,
        CorrectedRawData,
        [System.Obsolete]
        PreCalcData2D,
        CorrFactors,
        PreCorrFactors,
        Projections,
        Raw,
        SIM,
        Save
    }
}
