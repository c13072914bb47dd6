/*
 * Holds a preview image as a raw byte buffer along with the values needed to read it: stride,
 * width, height, horizontal and vertical DPI, and pixel format. Each value sits in its own private
 * field behind a plain get/set property. Nothing here checks or converts a value.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class PreviewImageUpdateInfo
    {
        /// <summary>
        /// The buffer is stored and returned as the same array reference, so changes made through
        /// either side show up in this object.
        /// </summary>
        private byte[] _previewImage;
        private int _stride;
        private int _width;
        private int _height;
        private double _dpiX;
        private double _dpiY;
        private PixelFormat _pixelFormat;

        /// <summary>
        /// Leaves every field at its default: a null buffer, zero sizes and DPI, and the default
        /// PixelFormat value.
        /// </summary>
        public PreviewImageUpdateInfo()
        {
        }

        
        public byte[] PreviewImage
        {
            get
            {
                return _previewImage;
            }
            set
            {
                _previewImage = value;
            }
        }

        /// <summary>
        /// Stride, Width and Height are set separately, and nothing checks them against each other
        /// or against the buffer length, so callers must keep them consistent.
        /// </summary>
        public int Stride
        {
            get
            {
                return _stride;
            }
            set
            {
                _stride = value;
            }
        }

        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        public double DpiX
        {
            get
            {
                return _dpiX;
            }
            set
            {
                _dpiX = value;
            }
        }

        public double DpiY
        {
            get
            {
                return _dpiY;
            }
            set
            {
                _dpiY = value;
            }
        }

        public PixelFormat PixelFormat
        {
            get
            {
                return _pixelFormat;
            }
            set
            {
                _pixelFormat = value;
            }
        }
    }
}
