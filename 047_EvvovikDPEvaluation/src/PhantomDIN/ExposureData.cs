/*
 * Holds the inputs of one exposure for the inspection-image and step code: image size, a required
 * rotated volume and metadata cache, an optional original volume and projection image, a mean dose
 * and a Z offset. Both constructors fill the same read-only properties. The shorter one sets the
 * dose to zero.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.PhantomDIN.InspectionImages;
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.PhantomDIN
{
    public sealed class ExposureData<T> : IInspectionImageExposureData<T>, IStepsExposureData<T> where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
    {
        /// <summary>
        /// Throws ArgumentNullException when rotatedVolume or metaData is null. originalVolume and
        /// projectionImage may stay null.
        /// </summary>
        public ExposureData(VolumeSize volumeSize, IVolume<T> rotatedVolume, double meanMeasuredDose, double structureElementOffsetZ, IMetaDataCache metaData, IVolume<T> originalVolume = null, IProjectionImage<ushort> projectionImage = null)
        {
            VolumeSize = volumeSize;
            RotatedVolume = rotatedVolume ?? throw new ArgumentNullException(nameof(rotatedVolume));
            MeanMeasuredDose = meanMeasuredDose;
            StructureElementOffsetZ = structureElementOffsetZ;
            MetaData = metaData ?? throw new ArgumentNullException(nameof(metaData));
            OriginalVolume = originalVolume;
            ProjectionImage = projectionImage;
        }

        /// <summary>
        /// Same checks as the other constructor. MeanMeasuredDose is fixed at 0, so a dose of 0
        /// passed to the other constructor gives an identical object.
        /// </summary>
        public ExposureData(VolumeSize volumeSize, IVolume<T> rotatedVolume, double structureElementOffsetZ, IMetaDataCache metaData, IVolume<T> originalVolume = null, IProjectionImage<ushort> projectionImage = null)
        {
            VolumeSize = volumeSize;
            RotatedVolume = rotatedVolume ?? throw new ArgumentNullException(nameof(rotatedVolume));
            MeanMeasuredDose = 0;
            StructureElementOffsetZ = structureElementOffsetZ;
            MetaData = metaData ?? throw new ArgumentNullException(nameof(metaData));
            OriginalVolume = originalVolume;
            ProjectionImage = projectionImage;
        }

        public VolumeSize VolumeSize { get; }
        /// <summary>
        /// Null unless the caller passes a volume. Check for null before use.
        /// </summary>
        public IVolume<T> OriginalVolume { get; }

        public IVolume<T> RotatedVolume { get; }
        public IProjectionImage<ushort> ProjectionImage { get; }

        public IMetaDataCache MetaData { get; }

        public double MeanMeasuredDose { get; }
        public double StructureElementOffsetZ { get; }
    }
}
