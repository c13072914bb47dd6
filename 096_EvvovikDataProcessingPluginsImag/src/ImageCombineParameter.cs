/*
 * Settings read from the XML element named Params, with defaults set by the constructor. A static
 * method builds a preset with seven images per group, seven input channels and a pixel size of
 * 0.1.
 */
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.ImageCombine
{
    [XmlRoot(ElementName = "Params")]
    [System.Serializable]
    public class ImageCombineParameter
    {
        public ImageCombineParameter()
        {
            NoCombine = 4;
            PadValue = 0;
            AddBorder = true;
            BitDepth = 16;
            // Computed once from the default BitDepth of 16, giving 32768; changing BitDepth
            // afterwards does not update it.
            BorderValue = (1 << BitDepth) / 2;
            Normalize = true;
            PixelSizeX = 0.16f;
            PixelSizeY = 0.16f;
            // default value (-1) means one channel input each
            NoInputChannel = -1;
            ServiceDynamicPixelSize = false;
        }

        /// <summary>
        /// Starts from the constructor defaults and overrides only the group size, channel count
        /// and pixel size.
        /// </summary>
        public static ImageCombineParameter CreateDCSCalibrationParameter()
        {
            return new ImageCombineParameter()
            {
                NoCombine = 7,
                NoInputChannel = 7,
                PixelSizeX = 0.1f,
                PixelSizeY = 0.1f
            };
        }

        #region properties

        public bool AddBorder { get; set; }
        public int BitDepth { get; set; }
        public int BorderValue { get; set; }
        public int NoCombine { get; set; }
        public int NoInputChannel { get; set; }
        public bool Normalize { get; set; }
        public int PadValue { get; set; }
        public float PixelSizeX { get; set; }
        public float PixelSizeY { get; set; }
        public bool ServiceDynamicPixelSize { get; set; }

        #endregion
    }
}
