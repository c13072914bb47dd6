using System.Collections.Generic;
using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.PhantomDIN.InspectionImages
{
    /// <summary>
    /// Provides image helper functions
    /// </summary>
    public interface IImageOperations
    {
        /// <summary>
        /// Resizes a given input image to given size.
        /// </summary>
        /// <typeparam name="T">Pixel type</typeparam>
        /// <param name="image">Original image</param>
        /// <param name="newWidthAndHeight">New image width and height</param>
        /// <returns>Resized image</returns>
        IImage<T> ResizeImage<T>(IImage<T> image, uint newWidthAndHeight)
            where T : System.IComparable, System.IFormattable, System.IConvertible, System.IComparable<T>, System.IEquatable<T>;

        /// <summary>
        /// Computes the max gray value from a givne volume.
        /// </summary>
        /// <typeparam name="T">Pixel type</typeparam>
        /// <param name="volume">Input volume</param>
        /// <param name="axialInspectionSlicesPositionsZ">Slice positions of inspection slices (from which the max gray values are computed from)</param>
        /// <param name="structureElementOffsetZ">The structure element (bead) offset for the given <see cref="IVolume{T}"/> from world-coordinates center (in Z). </param>
        /// <returns>Max Gray value</returns>
        T GetMaxGrayValue<T>(IVolume<T> volume, IEnumerable<double> axialInspectionSlicesPositionsZ, double structureElementOffsetZ)
            where T : System.IComparable, System.IFormattable, System.IConvertible, System.IComparable<T>, System.IEquatable<T>;
    }
}
