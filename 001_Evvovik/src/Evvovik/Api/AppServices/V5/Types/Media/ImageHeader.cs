/*
 * Holds an image's pixel width and height, a pixel format and optional physical pixel sizes for X
 * and Y, all as plain settable properties that store any value as given without checks.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
	public class ImageHeader
	{
		private int ftc;

		private int ftd;

		private PixelFormat fte;

		/// <summary>
		/// Null means no physical size is known; X and Y are kept separately.
		/// </summary>
		private double? ftf;

		private double? ftg;

		public int PixelWidth
		{
			get
			{
				return ftc;
			}
			set
			{
				ftc = value;
			}
		}

		public int PixelHeight
		{
			get
			{
				return ftd;
			}
			set
			{
				ftd = value;
			}
		}

		public PixelFormat PixelFormat
		{
			get
			{
				return fte;
			}
			set
			{
				fte = value;
			}
		}

		public double? PhysicalPixelSizeX
		{
			get
			{
				return ftf;
			}
			set
			{
				ftf = value;
			}
		}

		public double? PhysicalPixelSizeY
		{
			get
			{
				return ftg;
			}
			set
			{
				ftg = value;
			}
		}
	}
}
