/*
 * Carries a raw preview image buffer together with its stride, width, height, resolution and pixel
 * format, so a receiver can read the bytes without other context.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
	public class PreviewImageUpdateInfo
	{
		/// <summary>
		/// May be null; nothing here ties its length to Stride, Width or Height.
		/// </summary>
		private byte[]? fuc;

		private int fud;

		private int fue;

		private int fuf;

		private double fug;

		private double fuh;

		private PixelFormat fui;

		public byte[]? PreviewImage
		{
			get
			{
				return fuc;
			}
			set
			{
				fuc = value;
			}
		}

		public int Stride
		{
			get
			{
				return fud;
			}
			set
			{
				fud = value;
			}
		}

		public int Width
		{
			get
			{
				return fue;
			}
			set
			{
				fue = value;
			}
		}

		public int Height
		{
			get
			{
				return fuf;
			}
			set
			{
				fuf = value;
			}
		}

		/// <summary>
		/// DpiX and DpiY are separate, so horizontal and vertical resolution can differ.
		/// </summary>
		public double DpiX
		{
			get
			{
				return fug;
			}
			set
			{
				fug = value;
			}
		}

		public double DpiY
		{
			get
			{
				return fuh;
			}
			set
			{
				fuh = value;
			}
		}

		public PixelFormat PixelFormat
		{
			get
			{
				return fui;
			}
			set
			{
				fui = value;
			}
		}
	}
}
