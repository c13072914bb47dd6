namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Typed pixel array; Offset uses the same type as the pixels.
    /// </summary>
    public interface IImage<T> : IGenericImage
    {
        /// <summary>
        ///     Defines the array the pixel data is stored in.
        /// </summary>
        T[] Data { get; set; }

        /// <summary>
        ///     Defines the offset (black level) existing within the dataset.
        /// </summary>
        T Offset { get; set; }
    }
}
