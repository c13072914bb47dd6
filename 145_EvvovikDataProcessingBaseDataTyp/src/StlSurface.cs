#region Using Directives

#endregion

using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    #region Using Directives

    #endregion

    /// <summary>
    /// STL Surface as array of bytes
    /// </summary>
    public class StlSurface : DPDataObject, ISurface
    {
        #region Operators and Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="StlSurface"/> class.
        /// </summary>
        /// <param name="stlData">
        /// The stl data.
        /// </param>
        public StlSurface(byte[] stlData)
        {
            // The byte array is stored by reference, not copied, and null is accepted.
            Data = stlData;
        }

        #endregion

		#region Public Properties

		/// <summary>
		///     Gets the data.
		/// </summary>
		public byte[] Data { get; private set; }

		#endregion

		#region Public Methods and Operators

		/// <summary>
		///     Cleans this instance.
		/// </summary>
		protected override void Clean()
		{
			// Drops the reference so the bytes can be collected; Data reads as null after cleanup.
			Data = null;
		}

		#endregion
	}
}
