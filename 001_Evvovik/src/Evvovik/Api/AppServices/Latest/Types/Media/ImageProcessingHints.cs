/*
 * Carries optional brightness and contrast values and a list of filter descriptions, all as plain
 * settable properties. The only logic is the constructor, which gives the filter list a starting
 * value.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    using System.Runtime.CompilerServices;

    public class ImageProcessingHints
    {
        /// <summary>
        /// Null means no hint was given for this value; a set value is stored without any range
        /// check.
        /// </summary>
        private double? brightness;
        private double? contrast;
        private FilterInfo[] filterInfos;

        public ImageProcessingHints()
        {
            // Starts as an empty array so callers can enumerate the list without a null check, but
            // the setter still accepts null.
            this.FilterInfos = new FilterInfo[0];
        }

        public double? Brightness
        {
            get
            {
                return this.brightness;
            }
            set
            {
                this.brightness = value;
            }
        }

        public double? Contrast
        {
            get
            {
                return this.contrast;
            }
            set
            {
                this.contrast = value;
            }
        }

        public FilterInfo[] FilterInfos
        {
            get
            {
                return this.filterInfos;
            }
            set
            {
                this.filterInfos = value;
            }
        }
    }
}
