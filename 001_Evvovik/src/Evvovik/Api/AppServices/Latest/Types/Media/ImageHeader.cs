/*
 * Holds the pixel dimensions, pixel format and optional physical pixel size of an image in five
 * settable properties. Each property reads and writes its private field directly, with no
 * validation, so zero or negative sizes are stored exactly as given.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    using System.Runtime.CompilerServices;

    public class ImageHeader
    {
        /// <summary>
        /// Stays zero until set; nothing here checks width and height against each other or against
        /// the pixel format.
        /// </summary>
        private int pixelWidth;
        private int pixelHeight;
        private PixelFormat pixelFormat;
        /// <summary>
        /// Null means no physical size was supplied; X and Y are independent, so one can be set
        /// while the other stays null.
        /// </summary>
        private double? physicalPixelSizeX;
        private double? physicalPixelSizeY;

        public int PixelWidth
        {
            get
            {
                return this.pixelWidth;
            }
            set
            {
                this.pixelWidth = value;
            }
        }

        public int PixelHeight
        {
            get
            {
                return this.pixelHeight;
            }
            set
            {
                this.pixelHeight = value;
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

        public double? PhysicalPixelSizeX
        {
            get
            {
                return this.physicalPixelSizeX;
            }
            set
            {
                this.physicalPixelSizeX = value;
            }
        }

        public double? PhysicalPixelSizeY
        {
            get
            {
                return this.physicalPixelSizeY;
            }
            set
            {
                this.physicalPixelSizeY = value;
            }
        }
    }
}
