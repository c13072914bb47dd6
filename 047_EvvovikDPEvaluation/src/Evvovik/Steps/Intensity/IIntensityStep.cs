/*
 * Computes intensity on the projection image rather than on a volume slice, using one region of
 * interest and a flag for rendering regions.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;
using System;

namespace Evvovik.DPEvaluation.Evvovik.Steps.Intensity
{
    public interface IIntensityStep
    {
        IntensityResult ComputeProjectionImageIntensity<T>(IImage<T> projectionImage, RoiBaseClass projectionImageRoi, bool renderRegionsOfInterest) where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;
    }
}
