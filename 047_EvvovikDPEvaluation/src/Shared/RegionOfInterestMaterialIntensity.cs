/*
 * Groups the PVC, PMMA and air regions; the constructor rejects null for any of them.
 */
using System;

using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Shared
{
    public struct RegionOfInterestMaterialIntensity
    {
        public RegionOfInterestMaterialIntensity(RoiBaseClass pvc, RoiBaseClass pmma, RoiBaseClass air)
        {
            PVC = pvc ?? throw new ArgumentNullException("pvc");
            PMMA = pmma ?? throw new ArgumentNullException("pmma");
            Air = air ?? throw new ArgumentNullException("air");
        }

        public RoiBaseClass PVC { get; }

        public RoiBaseClass PMMA { get; }

        public RoiBaseClass Air { get; }

        /// <summary>
        /// Deconstruction yields PMMA first, then PVC, then Air, unlike the constructor's PVC,
        /// PMMA, Air order, so a positional unpack such as var (a, b, c) puts PMMA in a.
        /// </summary>
        public void Deconstruct(out RoiBaseClass pmma, out RoiBaseClass pvc, out RoiBaseClass air)
        {
            pvc = PVC;
            pmma = PMMA;
            air = Air;
        }
    }
}
