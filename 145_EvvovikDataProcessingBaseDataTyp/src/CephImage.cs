#region Using directives

using Evvovik.DataProcessing.Base.Interfaces;

#endregion

namespace Evvovik.DataProcessing.Base.DataTypes
{
    #region Using directives

    #endregion

    /// <summary>
    ///     Cephalometry reconstructed image
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CephImage<T> : ReconstructedImage<T>, ICephImage<T>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CephImage{T}"/> class.
        /// </summary>
        /// <param name="width">
        ///     The image width
        /// </param>
        /// <param name="height">
        ///     The image height
        /// </param>
        public CephImage(int width, int height)
            : base(width, height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CephImage{T}"/> class.
        /// </summary>
        /// <param name="width">
        /// The image width
        /// </param>
        /// <param name="height">
        /// The image height
        /// </param>
        /// <param name="data">
        /// The image data
        /// </param>
        public CephImage(int width, int height, T[] data)
            : base(width, height, data)
        {
        }
        /// <summary>
        /// Passes on to the ReconstructedImage copy constructor, so dose, kV, mA, LR description
        /// and origin are taken from rhs.
        /// </summary>
        public CephImage(IReconstructedImage<T> rhs) : base(rhs)
        {
        }
    }
}
