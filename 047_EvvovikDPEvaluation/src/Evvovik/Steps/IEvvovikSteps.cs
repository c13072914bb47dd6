using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.DPEvaluation.Evvovik.Configuration;
using System;

namespace Evvovik.DPEvaluation.Evvovik.Steps
{
    /// <summary>
    /// Runs the full Evvovik check chain on one exposure with the given settings.
    /// </summary>
    public interface IEvvovikSteps
    {
        EvvovikStepsResult Execute<T>(IStepsExposureData<T> exposureData, IStepsSettings settings)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;
    }
    /// <summary>
    /// The volume is always float while the projection image keeps the caller's type T.
    /// </summary>
    public interface IStepsExposureData<T> where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
    {
        VolumeSize VolumeSize { get; }
        IVolume<float> Volume { get; }
        /// <summary>
        /// The intensity step reads this projection image instead of the volume.
        /// </summary>
        IProjectionImage<T> ProjectionImage { get; }
    }
}
