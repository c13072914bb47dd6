namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// OPG image with a calculated angle for the layer value.
    /// </summary>
    /// <typeparam name="T">Generic paramater, pixel type of OPG image</typeparam>
    public interface IOPGPreCalcAngleImage<T> : IOPGImage<T>
    {
        /// <summary>
        /// Angle used to pick the layer.
        /// </summary>
        float LayerAngle { get; set; }
    }
}
