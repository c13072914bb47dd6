/*
 * Takes one float sagittal slice and a single region of interest and returns a
 * SignalToNoiseRatioResult.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Evvovik.Steps.SignalToNoiseRatio
{
    public interface ISignalToNoiseRatioStep
    {
        SignalToNoiseRatioResult ComputeSignalToNoiseRatio(
            IVolumeSlice<float> sagittalSlice,
            RoiBaseClass snrRoi);
    }
}
