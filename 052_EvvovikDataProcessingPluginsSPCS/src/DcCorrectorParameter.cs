using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections
{
    /// <summary>
    /// Parameters of the DcCorrector; the defaults follow those of the DarkCurrentCorrector.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class DcCorrectorParameter
    {
        public DcCorrectorParameter()
        {
            MinDcImageCount = 10;
            MaxDcImageCount = 300;
            SkipDcImageCount = 5;
            ImageStackSize = 150;
        }

        /// <summary>
        /// The number of offset frames wanted, after the skipped ones, for the dark image
        /// </summary>
        public int MinDcImageCount { get; set; }

        /// <summary>
        /// The most offset frames averaged into the dark image
        /// </summary>
        public int MaxDcImageCount { get; set; }

        /// <summary>
        /// The leading offset frames left out of the dark image
        /// </summary>
        public int SkipDcImageCount { get; set; }

        /// <summary>
        /// The number of frames processed together
        /// </summary>
        public int ImageStackSize { get; set; }
    }
}
