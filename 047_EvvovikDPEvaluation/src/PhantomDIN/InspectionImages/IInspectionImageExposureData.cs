using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.PhantomDIN.InspectionImages
{
    /// <summary>
    /// Represents data to be acquired from an DIN exposure for a inspection image.
    /// </summary>
    public interface IInspectionImageExposureData<T> where T: IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
    {
        /// <summary>
        /// PhantomDIN size.
        /// </summary>
        VolumeSize VolumeSize { get; }
        /// <summary>
        /// Original volume.
        /// </summary>
        IVolume<T> OriginalVolume { get; }
        /// <summary>
        /// Projection image.
        /// </summary>
        IProjectionImage<ushort> ProjectionImage { get; }
        /// <summary>
        /// Volume meta data cache consisting of original metadata and correction values acquired photogrammetrically.
        /// </summary>
        IMetaDataCache MetaData { get; }
        /// <summary>
        /// Structure element (bead) offset for the volume from world-coordinates center (in Z).
        /// </summary>
        double StructureElementOffsetZ { get; }
    }
}
