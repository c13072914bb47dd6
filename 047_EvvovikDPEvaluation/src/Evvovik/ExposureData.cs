/*
 * Bundles the inputs of one quality check: the volume size, a float volume, its metadata cache and
 * an optional projection image of element type T. QualityCheck reads these to choose settings and
 * to run the steps.
 */
using System;

using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.DPEvaluation.Evvovik.Steps;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Evvovik
{
    public sealed class ExposureData<T> : IStepsExposureData<T>
            where T : struct, IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
    {
        public ExposureData(
            VolumeSize volumeSize,
            IVolume<float> volume,
            IMetaDataCache metaData,
            IProjectionImage<T> projectionImage)
        {
            VolumeSize = volumeSize;
            Volume = volume ?? throw new ArgumentNullException(nameof(volume));
            MetaData = metaData ?? throw new ArgumentNullException(nameof(metaData));
            // The projection image is not null-checked and may be absent; in that case
            // QualityCheck reports the index as -1.
            ProjectionImage = projectionImage;
        }

        public VolumeSize VolumeSize { get; }

        public IVolume<float> Volume { get; }

        public IProjectionImage<T> ProjectionImage { get; }

        public IMetaDataCache MetaData { get; }
    }
}
