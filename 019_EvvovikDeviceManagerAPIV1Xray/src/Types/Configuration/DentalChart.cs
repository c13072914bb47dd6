namespace Evvovik.DeviceManager.API.V1.Xray.Types.Configuration
{
    /// <summary>
    /// Two typical representations of teeth numbers.
    /// 
    /// FDI (short for Fédération Dentaire Internationale)
    ///  four quadrants. Used for international purposes.
    /// 
    /// UDI, ADA or Universal notion are some others
    ///  1 to 32.  Used mainly in the US.
    /// </summary>
    public enum DentalChart
    {
        /// <summary>
        /// Adult Tooth Chart Three Digit System. Internationally used.
        /// </summary>
        Fdi,

        /// <summary>
        /// Universal Tooth Nomenclature System. Typically used in most US dentist offices
        /// </summary>
        Ada
    }
}
