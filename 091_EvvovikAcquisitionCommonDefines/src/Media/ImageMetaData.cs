using System;
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Media
{
    /// <summary>
    /// Describes the pixel layout and acquisition properties of one image.
    /// </summary>
    [Serializable]
    public class ImageMetaData
    {
        /// <summary>
        /// The key is the type's full name, so renaming the class or moving it to another namespace
        /// changes the key.
        /// </summary>
        public static readonly string METADATA_KEY = typeof(ImageMetaData).FullName;

        [XmlElement(ElementName = "PixelWidth")]
        public int PixelWidth { get; set; }

        [XmlElement(ElementName = "PixelHeight")]
        public int PixelHeight { get; set; }

        [XmlElement(ElementName = "Stride")]
        public int Stride { get; set; }

        [XmlElement(ElementName = "BitsPerPixel")]
        public int BitsPerPixel { get; set; }

        /// <summary>
        /// XmlSerializer writes enum values by member name, as for the other enum properties here.
        /// </summary>
        [XmlElement(ElementName = "PixelFormat")]
        public PixelFormat PixelFormat { get; set; }

        /// <summary>
        /// Nullable, so an unknown physical pixel size is held as null rather than 0.
        /// </summary>
        [XmlElement(ElementName = "PhysicalPixelSizeX")]
        public double? PhysicalPixelSizeX { get; set; }

        [XmlElement(ElementName = "PhysicalPixelSizeY")]
        public double? PhysicalPixelSizeY { get; set; }

        [XmlElement(ElementName = "MediaClassification")]
        public MediaClassification MediaClassification { get; set; }

        [XmlElement(ElementName = "LeftRightDescription")]
        public LeftRightDescriptionType LeftRightDescription { get; set; }

        /// <summary>
        /// Nullable like the pixel sizes, so an absent correction factor stays distinguishable from
        /// 0.
        /// </summary>
        [XmlElement(ElementName = "AutoCorrFactorX")]
        public double? AutoCorrFactorX { get; set; }

        [XmlElement(ElementName = "AutoCorrFactorY")]
        public double? AutoCorrFactorY { get; set; }

        [XmlElement(ElementName = "AutoCorrIntensityFactor")]
        public double? AutoCorrIntensityFactor { get; set; }

        [XmlElement(ElementName = "FrameNumber")]
        public int FrameNumber { get; set; }
    }
}
