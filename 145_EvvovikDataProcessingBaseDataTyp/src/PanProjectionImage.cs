#region Using directives

using System.Collections.Generic;

using Evvovik.DataProcessing.Base.Interfaces;

#endregion

namespace Evvovik.DataProcessing.Base.DataTypes
{
    #region Using directives

    #endregion

    /// <summary>
    ///     Pan projection image class
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PanProjectionImage<T> : ProjectionImage<T>, IPanProjectionImage<T>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PanProjectionImage{T}"/> class.
        /// </summary>
        /// <param name="width">
        ///   <para>
        /// The image width
        /// </para></param>
        /// <param name="height">
        ///   <para>
        /// The image height
        /// </para></param>
        /// <param name="imageData">
        ///   <para>
        /// The image data
        /// </para></param>
        public PanProjectionImage(int width, int height, T[] imageData)
            : base(width, height, imageData)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PanProjectionImage{T}"/> class.
        /// </summary>
        /// <param name="width">
        ///   <para>
        /// The image width
        /// </para></param>
        /// <param name="height">
        ///   <para>
        /// The image height
        /// </para></param>
        public PanProjectionImage(int width, int height)
            : base(width, height)
        {
        }

		/// <inheritdoc/>
		public PanProjectionImage(IPanProjectionImage<T> rhs) : base(rhs)
		{
			// RayDirection is copied by reference, so both images point to the same IPoint3D.
			FramePosition = rhs.FramePosition;
			RayDirection = rhs.RayDirection;
		}

		#endregion

		#region Public Methods and Operators

		/// <summary>
		///     The frame position in degree
		/// </summary>
		public float FramePosition { get; set; }

		/// <inheritdoc/>
		public IPoint3D RayDirection { get; set; }

        /// <inheritdoc/>
        public override Dictionary<string, object> GetOutputInformation()
        {
            var returnValue = base.GetOutputInformation();
            returnValue.Add("FramePosition", FramePosition);
            // RayDirection may be null; in that case the key is left out instead of storing null.
            if (RayDirection != null)
            {
                var rayDir = new[] {RayDirection.X, RayDirection.Y, RayDirection.Z};
                returnValue.Add("RayDirection", rayDir);
            }

            return returnValue;
        }

        #endregion
    }
}
