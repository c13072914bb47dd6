using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.PhantomDIN.InspectionImages
{
    /// <summary>
    /// Helper functionality to add slice annotation labels to inspection image.
    /// </summary>
    public interface ISliceAnnotations
    {
        /// <summary>
        /// Render a caption in a given image with custom caption color.
        /// </summary>
        /// <typeparam name="T">Pixel type</typeparam>
        /// <param name="image">Image to be rendered.</param>
        /// <param name="caption">Caption text to render</param>
        /// <param name="captionColor">Custom caption color.</param>
        void RenderCaption<T>(ref IImage<T> image, string caption, T captionColor)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;

        /// <summary>
        /// Render a caption in a given image.
        /// </summary>
        /// <param name="image">Image to be rendered.</param>
        /// <param name="caption">Caption text to render</param>
        void RenderCaption<T>(IImage<T> image, string caption)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;

        /// <summary>
        /// Render a caption in a given image with custom caption color.
        /// </summary>
        /// <typeparam name="T">Pixel type</typeparam>
        /// <param name="slice">Volume slice to be rendered.</param>
        /// <param name="caption">Caption text to render</param>
        /// <param name="captionColor">Custom caption color.</param>
        void RenderCaption<T>(ref IVolumeSlice<T> slice, string caption, T captionColor)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;

        /// <summary>
        /// Render a caption in a given volume slice.
        /// </summary>
        /// <param name="slice">Volume slice to be rendered.</param>
        /// <param name="caption">Caption text to render</param>
        void RenderCaption<T>(ref IVolumeSlice<T> slice, string caption)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;

        /// <summary>
        /// Render stroabl axial slice positions in a volume slice.
        /// </summary>
        /// <param name="slice">Volume slice to be rendered.</param>
        /// <param name="slicePositionZ">Slice position line in slice.</param>
        /// <param name="structureElementOffsetZ">Offset correction value for structure element.</param>
        void RenderAxialSlicePositions<T>(ref IVolumeSlice<T> slice, double slicePositionZ, double structureElementOffsetZ)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;

        /// <summary>
        /// Render stroabl axial slice positions in a volume slice.
        /// </summary>
        /// <param name="slice">Volume slice to be rendered.</param>
        /// <param name="axialInspectionSlicesPositionsZ">Slice positions within the corresponding volume.</param>
        /// <param name="structureElementOffsetZ">Offset correction value for structure element.</param>
        void RenderInspectionSlicePositions<T>(ref IVolumeSlice<T> slice, IEnumerable<double> axialInspectionSlicesPositionsZ, double structureElementOffsetZ)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;
    }
}
