/*
 * Carries a raw preview bitmap as a byte array together with its layout and format. The layout is
 * its row stride, pixel width and height, horizontal and vertical DPI, and pixel format. Every
 * member is a settable pass-through, so whoever fills it must keep the buffer, stride, size and
 * format consistent.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    using System.Runtime.CompilerServices;

    public class PreviewImageUpdateInfo
    {
        /// <summary>
        /// The setter stores the array reference itself, so later changes through that reference
        /// show up here.
        /// </summary>
        private byte[] previewImage;
        /// <summary>
        /// The byte length of one row. A consumer reading Height rows needs a buffer of at least
        /// Stride times Height bytes, for example 300 by 50 giving 15000. Nothing here checks that
        /// the buffer is that large or that Stride covers Width pixels of PixelFormat.
        /// </summary>
        private int stride;
        private int width;
        private int height;
        /// <summary>
        /// Zero until set, and no check keeps it positive before it is used for scaling.
        /// </summary>
        private double dpiX;
        private double dpiY;
        private PixelFormat pixelFormat;

        public byte[] PreviewImage
        {
            get
            {
                return this.previewImage;
            }
            set
            {
                this.previewImage = value;
            }
        }

        public int Stride
        {
            get
            {
                return this.stride;
            }
            set
            {
                this.stride = value;
            }
        }

        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        public double DpiX
        {
            get
            {
                return this.dpiX;
            }
            set
            {
                this.dpiX = value;
            }
        }

        public double DpiY
        {
            get
            {
                return this.dpiY;
            }
            set
            {
                this.dpiY = value;
            }
        }

        public PixelFormat PixelFormat
        {
            get
            {
                return this.pixelFormat;
            }
            set
            {
                this.pixelFormat = value;
            }
        }
    }
}
