using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Container for IVA result data.  Made for use with the IVA persistor and managed DataProcModule interfaces.
    /// </summary>
    public class ViaResult : DPDataObject, IViaResult
    {
        #region - Constructors -

        /// <summary>
        /// Constructor for IVA results
        /// </summary>
        /// <param name="viaData">IVA image and results</param>
        public ViaResult(byte[] viaData)
        {
            Data = viaData;
        }

        /// <summary>
        /// Copy constructor gives this result its own buffer, so later changes to either array
        /// don't show in the other. Throws if other is null.
        /// </summary>
        public ViaResult(ViaResult other)
        {
            // A null or empty array is shared as is rather than copied, since there is nothing to
            // duplicate.
            if (other.Data != null && other.Data.Length > 0)
            {
                Data = new byte[other.Data.Length];
                other.Data.CopyTo(Data, 0);
            }
            else Data = other.Data;
        }
        #endregion

        #region - Properties -

        /// <summary>
        /// Get/set IVA image and results
        /// </summary>
        public byte[] Data { get; private set; }
        #endregion

        protected override void Clean()
        {
            // Drops the reference so the buffer can be collected once no other holder remains.
            Data = null;
        }
    }
}
