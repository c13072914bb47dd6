/*
 * Immutable records for frame post-processing results. AjatFramePostProcessorInfo holds a gap
 * count and a list of AjatFrameGapInfo, and each of those pairs the edge-gain result above a gap
 * with the one below it. Each AjatHybridEdgeGainInfo couples fitted parameters with a correction
 * status, and a masked pixel pairs a uint reason with x/y coordinates. Only
 * AjatHybridEdgeGainParameters has writable fields and is marked serializable.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop
{
    public sealed class AjatFrameGapInfo
    {
        public readonly AjatHybridEdgeGainInfo above;
        public readonly AjatHybridEdgeGainInfo below;

        public AjatFrameGapInfo(AjatHybridEdgeGainInfo above, AjatHybridEdgeGainInfo below)
        {
            this.above = above;
            this.below = below;
        }
    }

    public sealed class AjatFramePostProcessorInfo
    {
        public readonly uint numGaps;
        /// <summary>
        /// readonly fixes only the reference. The constructor stores the caller's list as is, so
        /// items the caller later adds or removes show up here.
        /// </summary>
        public readonly List<AjatFrameGapInfo> gapInfo;

        public AjatFramePostProcessorInfo(uint numGaps, List<AjatFrameGapInfo> gapInfo)
        {
            this.numGaps = numGaps;
            this.gapInfo = gapInfo;
        }
    }

    public class AjatHybridEdgeGainInfo
    {
        public readonly AjatHybridEdgeGainParameters parameters;
        public readonly AjatFrameGapCorrectionStatus status;

        public AjatHybridEdgeGainInfo(AjatHybridEdgeGainParameters parameters, AjatFrameGapCorrectionStatus status)
        {
            this.parameters = parameters;
            this.status = status;
        }
    }

    [Serializable]
    public sealed class AjatHybridEdgeGainParameters
    {
        public float A;
        public float D0;

        /// <summary>
        /// Chains to the two-argument constructor, so a default instance has A and D0 both 0.
        /// </summary>
        public AjatHybridEdgeGainParameters() : this(0f, 0f)
        {
        }

        public AjatHybridEdgeGainParameters(float a, float d0)
        {
            A = a;
            D0 = d0;
        }
    }

    public sealed class AjatMaskedPixel
    {
        public readonly uint maskingReason;
        public readonly AjatPixelCoordinates coordinates;

        public AjatMaskedPixel(uint maskingReason, AjatPixelCoordinates coordinates)
        {
            this.maskingReason = maskingReason;
            this.coordinates = coordinates;
        }
    }

    public sealed class AjatPixelCoordinates
    {
        public readonly int x;
        public readonly int y;

        public AjatPixelCoordinates(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
