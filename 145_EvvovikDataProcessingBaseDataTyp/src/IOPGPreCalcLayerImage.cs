namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// OPG image with a calculated value for the layer shift.
    /// </summary>
    /// <typeparam name="T">Generic paramater, pixel type of OPG image</typeparam>
    public interface IOPGPreCalcLayerImage<T> : IOPGImage<T>
    {
        /// <summary>
        /// Layer shift already computed for this image.
        /// </summary>
        float LayerShift { get; set; }
    }
}
