/*
 * Holds a lower and an upper region as a pair; the constructor rejects null for either, and
 * Deconstruct lets callers unpack it as (lower, upper).
 */
using System;

using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Shared
{
    public struct RegionOfInterestBounds
    {
        public RegionOfInterestBounds(RoiBaseClass lowerBound, RoiBaseClass upperBound)
        {
            LowerBound = lowerBound ?? throw new ArgumentNullException("lowerBound");
            UpperBound = upperBound ?? throw new ArgumentNullException("upperBound");
        }

        public RoiBaseClass LowerBound { get; }

        public RoiBaseClass UpperBound { get; }

        /// <summary>
        /// Output order matches the constructor: lower bound first, upper bound second.
        /// </summary>
        public void Deconstruct(out RoiBaseClass lowerBound, out RoiBaseClass upperBound)
        {
            lowerBound = LowerBound;
            upperBound = UpperBound;
        }
    }
}
