/*
 * Pairs the Pa6 and Pom regions; the constructor rejects null for either, though a default
 * instance of the struct still holds nulls.
 */
using System;

using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Shared
{
    public struct ContrastRegionsOfInterest
    {
        public ContrastRegionsOfInterest(RoiBaseClass pa6, RoiBaseClass pom)
        {
            Pa6 = pa6 ?? throw new ArgumentNullException("pa6");
            Pom = pom ?? throw new ArgumentNullException("pom");
        }

        public RoiBaseClass Pa6 { get; }

        public RoiBaseClass Pom { get; }
    }
}
