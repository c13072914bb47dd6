using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps
{
    /// <summary>
    /// Represents data to be acquired from an exposure for a Fda21Cfr1020 evaluation.
    /// </summary>
    public interface IStepsExposureData
    {
        /// <summary>
        /// Size of the Fda21Cfr1020Phantom.
        /// </summary>
        VolumeSize VolumeSize { get; }

        /// <summary>
        /// Rotated volume.
        /// </summary>
        IVolume<ushort> Volume { get; }
    }
}
