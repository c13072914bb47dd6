/*
 * Carries optional brightness and contrast values and a list of filters for image processing.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
	public class ImageProcessingHints
	{
		private double? fth;

		private double? fti;

		private FilterInfo[] ftj;

		public ImageProcessingHints()
		{
			// Starts FilterInfos as an empty array so readers can loop over it without a null
			// check, unless a caller later assigns null.
			FilterInfos = new FilterInfo[0];
		}

		public double? Brightness
		{
			get
			{
				return fth;
			}
			set
			{
				fth = value;
			}
		}

		public double? Contrast
		{
			get
			{
				return fti;
			}
			set
			{
				fti = value;
			}
		}

		public FilterInfo[] FilterInfos
		{
			get
			{
				return ftj;
			}
			set
			{
				ftj = value;
			}
		}
	}
}
