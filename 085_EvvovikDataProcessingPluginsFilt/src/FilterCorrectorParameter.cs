namespace Evvovik.DataProcessing.Plugins.FilterCorrector
{
    using Acquisition.Common.Defines;
    using Evvovik.DataProcessing.Tools.CommonUtils;
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Parameter for <see cref="FilterCorrectorPlugin"/>
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class FilterCorrectorParameter
    {
        /// <summary>
        /// <see cref="SmoothingFilterType"/>
        /// </summary>
        public enum SmoothingFilterType
        {
            /// <summary>
            /// <see cref="SmoothingFilterType"/>
            /// </summary>
            SmoothingFilterNone = 0, // off

            /// <summary>
            /// <see cref="SmoothingFilterType"/>
            /// </summary>
            SmoothingFilterHanning = 1,

            /// <summary>
            /// <see cref="SmoothingFilterType"/>
            /// </summary>
            SmoothingFilterHamming = 2,

            /// <summary>
            /// <see cref="SmoothingFilterType"/>
            /// </summary>
            SmoothingFilterBlackman = 3,

            /// <summary>
            /// <see cref="SmoothingFilterType"/>
            /// </summary>
            SmoothingFilterSheppLogan = 4,

            /// <summary>
            /// <see cref="SmoothingFilterType"/>
            /// </summary>
            SmoothingFilterRamLac = 5,
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FilterCorrectorParameter()
        {
            // These are the values an XML document without the matching elements deserializes to,
            // because the serializer calls this constructor first.
            this.SmoothingFilterActive = true;
            this.SmoothingFilterValue = 0.5;
            // Zero width and zero voxel size mean not yet set; the other constructors and callers
            // fill them in.
            this.ImageWidth = 0;
            this.VoxelSizeX = 0;
            this.UseInversePixelSize = true;
            this.FilterType = SmoothingFilterType.SmoothingFilterHanning;
        }

        /// <summary>
        /// Constructor with voxel size
        /// </summary>
        /// <param name="voxelSizeX"></param>
        public FilterCorrectorParameter(double voxelSizeX) : this()
        {
            // Chaining to the default constructor keeps every other default; only the voxel size
            // differs.
            this.VoxelSizeX = voxelSizeX;
        }

        /// <summary>
        /// Constructor with volArea
        /// </summary>
        /// <param name="resolution"><see cref="P2K_EO_FCTID_TYPE"/></param>
        /// <param name="volArea"><see cref="P2K_EO_FCTID_TYPE"/></param>
        /// <param name="binning"><see cref="P2K_EO_FCTID_TYPE"/></param>
        public FilterCorrectorParameter(P2K_EO_FCTID_TYPE resolution, P2K_EO_FCTID_TYPE volArea, P2K_EO_FCTID_TYPE binning) : this()
        {
            // The binning argument is never read, so it has no effect on the defaults; only the
            // resolution mode and, for maximum resolution, the scan area do.
            switch (resolution)
            {
                case P2K_EO_FCTID_TYPE.GDCT_MAXIMUM:
                {
                    // Scan area S3 gets the slightly lower factor 0.6; every other area gets 0.7.
                    this.SmoothingFilterValue = volArea != P2K_EO_FCTID_TYPE.ISPSCAN_AREA_S3 ? 0.7 : 0.6;
                    this.FilterType = SmoothingFilterType.SmoothingFilterSheppLogan;
                    break;
                }
                case P2K_EO_FCTID_TYPE.GDCT_HIGH:
                // Any resolution value other than maximum or low falls through to these
                // high-resolution defaults, so unknown or new modes get Hanning at 0.32 rather
                // than keeping the Hanning 0.5 set by the default constructor.
                default:
                {
                    this.FilterType = SmoothingFilterType.SmoothingFilterHanning;
                    this.SmoothingFilterValue = 0.32;
                    break;
                }
                // Low resolution gets Blackman with the smallest factor of the three modes, 0.05.
                case P2K_EO_FCTID_TYPE.GDCT_LOW:
                {
                    this.FilterType = SmoothingFilterType.SmoothingFilterBlackman;
                    this.SmoothingFilterValue = 0.05;
                    break;
                }
            }
        }

        /// <summary>
        /// Constructor with volArea and voxelSizeX.
        /// </summary>
        /// <param name="resolution"><see cref="P2K_EO_FCTID_TYPE"/></param>
        /// <param name="volArea"><see cref="P2K_EO_FCTID_TYPE"/></param>
        /// <param name="binning"><see cref="P2K_EO_FCTID_TYPE"/></param>
        /// <param name="voxelSizeX"></param>
        public FilterCorrectorParameter(P2K_EO_FCTID_TYPE resolution, P2K_EO_FCTID_TYPE volArea, P2K_EO_FCTID_TYPE binning, float voxelSizeX) : this(resolution, volArea, binning)
        {
            // The float is widened through a helper rather than a plain cast, so the stored value
            // follows whatever rounding that helper applies.
            this.VoxelSizeX = MiscStaticTools.ConvertFloatToDouble(voxelSizeX);
        }
        /// <summary>
        /// Selected <see cref="FilterCorrectorParameter.SmoothingFilterType"/>
        /// </summary>
        public SmoothingFilterType FilterType
        {
            get;
            set;
        }

        /// <summary>
        /// Width of the image
        /// </summary>
        public int ImageWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Determine if the smoothing filter is active
        /// </summary>
        public bool SmoothingFilterActive
        {
            get;
            set;
        }

        /// <summary>
        /// Smoothing factor for the <see cref="FilterType"/>
        /// </summary>
        public double SmoothingFilterValue
        {
            get;
            set;
        }

        /// <summary>
        /// Determine if the pixel size will be used for the filter formula.
        /// </summary>
        public bool UseInversePixelSize
        {
            get;
            set;
        }

        /// <summary>
        /// PixelSize-X of the image
        /// </summary>
        public double VoxelSizeX
        {
            get;
            set;
        }
    }
}
