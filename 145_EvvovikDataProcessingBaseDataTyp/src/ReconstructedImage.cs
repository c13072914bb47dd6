#region Using directives

using System;
using System.Collections.Generic;

using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;

#endregion

namespace Evvovik.DataProcessing.Base.DataTypes
{
	/// <summary>
	///     Class of reconstructed image
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class ReconstructedImage<T> : BasicImage<T>, IReconstructedImage<T>
	{
		/// <summary>
		/// Starts as a new two-element array so the getter never returns null, even before
		/// Initialize runs.
		/// </summary>
		private int[] _pixelcoordinateorigin = new int[2];

		/// <summary>
        /// Initializes a new instance of the <see cref="ReconstructedImage{T}"/> class.
        /// </summary>
        /// <param name="width">
        /// The image width
        /// </param>
        /// <param name="height">
        /// The image height
        /// </param>
        public ReconstructedImage(int width, int height)
			: base(width, height)
        {
			Initialize();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ReconstructedImage{T}"/> class.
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
		public ReconstructedImage(int width, int height, T[] data)
			: base(width, height, data)
        {
			Initialize();
        }

		/// <inheritdoc/>
		public ReconstructedImage(IReconstructedImage<T> rhs)
			: base(rhs)
		{
			// Gives the origin a fresh array first; the assignment below then replaces it with
			// a copy of rhs's array, so each image keeps its own origin array.
			_pixelcoordinateorigin = new int[2];

			IsPostProcessed = rhs.IsPostProcessed;

			ReconstructionComplete = rhs.ReconstructionComplete;

			LRDescription = rhs.LRDescription;

			DoseAreaProduct = rhs.DoseAreaProduct;

			ExposurekV = rhs.ExposurekV;

			ExposuremA = rhs.ExposuremA;

			// Goes through the setter, so this throws if rhs has a null origin or one whose length
			// is not 2.
			PixelCoordinateOrigin = rhs.PixelCoordinateOrigin?.Clone() as int[];
		}

		/// <inheritdoc/>
		/// <remarks>
		///     Initializes a new instance of the <see cref="ReconstructedImage{T}"/> class with
		/// reconstructed image fields default initialization. This constructor does NOT copy <see cref="IImageInfo"/>
		/// information from <paramref name="rhs"/> object.
		/// </remarks>
		/// <returns>
		/// New <see cref="ReconstructedImage{T}"/> instance
		/// </returns>
		public ReconstructedImage(IImage<T> rhs)
			: base(rhs)
		{
			// Only the reconstruction fields are reset to their defaults here; dose, kV and the
			// other reconstruction values are not read from rhs.
			Initialize();
		}

		/// <summary>
		/// DoseAreaProduct value
		/// </summary>
		public int DoseAreaProduct { get; set; }

		/// <summary>
		/// ExposuremA value
		/// </summary>
		public float ExposuremA { get; set; }

		/// <summary>
		/// Defines whether the image is left or right, and from someone's perspective (cephalometry) or from
        /// radiation source's perspective (OPG/Pan).
        /// User should set this information according to <see cref="Perspective"/> field.
		/// </summary>
		public LRDescriptionType LRDescription { get; set; }

		/// <summary>
		/// ExposurekV value
		/// </summary>
		public float ExposurekV { get; set; }

		/// <summary>
		/// Property for setting/obtaining image origin in image coordinates
		/// - Will be added to tooth segmentation coordinates if a different
		/// image is used
		/// </summary>
		public int[] PixelCoordinateOrigin
		{
			get => _pixelcoordinateorigin;
			set
			{
				// The origin must be exactly two ints. Null or any other length throws, and the
				// array is stored by reference rather than copied.
				if (value != null && value.Length == 2)
				{
					_pixelcoordinateorigin = value;
				}
				else
				{
					throw new ArgumentOutOfRangeException(nameof(value), "Array length should be 2!");
				}
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether reconstruction complete.
		/// </summary>
		public bool ReconstructionComplete { get; set; }

		/// <summary>
		///     Gets or sets a value indicating whether is post processed.
		/// </summary>
		public bool IsPostProcessed { get; set; }

		/// <inheritdoc/>
		public override Dictionary<string, object> GetOutputInformation()
		{
			var returnValue = base.GetOutputInformation();
			returnValue.Add("IsPostProcessed", IsPostProcessed);
			// The key name is "ProjectionsComplete" even though the value comes from
			// ReconstructionComplete; anything that reads this dictionary expects that key.
			returnValue.Add("ProjectionsComplete", ReconstructionComplete);
			returnValue.Add("LRDescriptionLetter", LRDescription.Letter);
			returnValue.Add("LRDescriptionPosition", LRDescription.Position);
			return returnValue;
		}

		/// <summary>
		///     Initializes this instance.
		/// </summary>
		private void Initialize()
		{
			LRDescription = new LRDescriptionType
			{ Position = LRDescriptionType.PositionType.UNKNOWN, Letter = LRDescriptionType.LetterType.UNKNOWN };
			// -1 marks a dose area product that has not been set, because a real value is never
			// negative.
			DoseAreaProduct = -1;
			ExposurekV = 0.0f;
			ExposuremA = 0.0f;
			IsPostProcessed = false;
			ReconstructionComplete = false;
			// Goes through the setter and gives each image its own zeroed two-element origin.
			PixelCoordinateOrigin = new int[2];
		}
	}
}
