/*
 * Serializable holder for three float settings: NormVal, ClipMin and ClipMax.
 */
using System;

namespace Evvovik.DataProcessing.Tools.DPStitchingService.StitchingInfo
{
    [Serializable]
    public class ClippingParameters
    {
        public float NormVal { get; set; }
        public float ClipMin { get; set; }
        public float ClipMax { get; set; }
    }
}
