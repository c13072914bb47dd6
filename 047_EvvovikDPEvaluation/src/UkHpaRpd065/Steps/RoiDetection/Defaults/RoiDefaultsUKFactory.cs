/*
 * Maps a volume size to its ROI default set and returns that set boxed as
 * IVolumeSizeDependantUKRois. Each call builds new ROI objects. A caller that mutates them, as
 * RoiDetectionUKStep does, therefore leaves later calls unaffected.
 */
using System;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection.Defaults
{
    public sealed class RoiDefaultsUKFactory : IRoiDefaultsUKFactory
    {
        public IVolumeSizeDependantUKRois LoadDefaultsFor(VolumeSize volumeSize, double volumeDiameter)
        {
            switch (volumeSize)
            {
                //11x10
                case VolumeSize.Vol_11x10:
                    return new RoiDefaultsUK11x10(volumeDiameter);
                //17x13
                case VolumeSize.Vol_17x13:
                    return new RoiDefaultsUK17x13(volumeDiameter);
                //8x8
                case VolumeSize.Vol_8x8:
                    return new RoiDefaultsUK8x8(volumeDiameter);
                
                // Any other size throws NotSupportedException, which RoiDetectionUKStep catches
                // and turns into an invalid result.
                default:
                    throw new NotSupportedException("");

            }
        }
    }
}
