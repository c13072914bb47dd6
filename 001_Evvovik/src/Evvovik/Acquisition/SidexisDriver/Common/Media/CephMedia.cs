/*
 * Holds a processed image, an optional preview byte array and a hash of the processed image's
 * pixel data. Each non-null image assigned through ProcessedImage recomputes that hash.
 */
using System.Security.Cryptography;
using System.Text;
using Evvovik.Acquisition.Common.Defines.Attributes;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.SidexisDriver.Common.DTOs;
using Evvovik.Acquisition.SidexisDriver.Common.Utils;

namespace Evvovik.Acquisition.SidexisDriver.Common.Media
{
	public class CephMedia : MediaBase
	{
		/// <summary>
		/// Starts as an empty container, so the getter returns non-null until null is assigned;
		/// this initial value has no hash computed for it.
		/// </summary>
		private ImageContainer _processImage = new ImageContainer();

		private string _integrityHash;

		public byte[] PreviewImage = null;

		public ImageContainer ProcessedImage
		{
			get
			{
				return _processImage;
			}
			set
			{
				_processImage = value;
				// Assigning null leaves IntegrityHash at its previous value.
				if (value != null)
				{
					IntegrityHash = new MD5SidexisUtils().Compute(Encoding.UTF8.GetString(value.PixelData));
				}
			}
		}

		public string IntegrityHash
		{
			get
			{
				return _integrityHash;
			}
			private set
			{
				_integrityHash = value;
			}
		}

		public CephMedia()
		{
			ScanDataDTO = null;
		}
	}
}
