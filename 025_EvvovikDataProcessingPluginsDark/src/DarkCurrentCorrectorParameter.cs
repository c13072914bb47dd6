using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.DarkCurrentCorrector
{
    /// <summary>
    ///     Parameters of the dark current corrector.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class DarkCurrentCorrectorParameter
    {
        /// <summary>
        /// These defaults remain for any element that the XML Params section leaves out.
        /// </summary>
        public DarkCurrentCorrectorParameter()
        {
            MaxAdjDiff = 1000;
            MinDCImageCount = 10;
            // This also serves as the running budget of dark frames that may still be averaged,
            // and it is reset per partial image.
            MaxDCImageCount = 300;
            SaveDCLine = false;
            LineBased = false;

            // This number of dark frames is skipped at the start and again after each
            // partial-image change, not only at acquisition start.
            PreDrop = 5;
            
            ApplySaltPepper = false;
            SaltPepperThreshold = 0;
            // The corrector applies this as a ushort, so it should stay a whole number from 0 to
            // 65535.
            Offset = 0;
        }


        /// <summary>
        ///     The maximal difference between two consecutive dc prjs
        /// </summary>
        public float MaxAdjDiff { get; set; }

        /// <summary>
        ///     The required minimum count of dc prjs bevore xray prjs can be corrected
        /// </summary>
        public int MinDCImageCount { get; set; }

        /// <summary>
        ///     The maximum number of dc prjs that are computed for the image
        /// </summary>
        public int MaxDCImageCount { get; set; }

        /// <summary>
        ///     Flags if the dc line has to be stored
        /// </summary>
        public bool SaveDCLine { get; set; }

        /// <summary>
        ///     Line based dark current correction
        /// </summary>
        public bool LineBased { get; set; }

        /// <summary>
        ///     The number of prjs to drop at the start of the acquisition
        /// </summary>
        public int PreDrop { get; set; }

        /// <summary>
        ///     Flag to enable saltPepperFilter on dc line
        /// </summary>
        public bool ApplySaltPepper { get; set; }

        /// <summary>
        ///     Flag to configure _saltPepperFilter threshold
        /// </summary>
        public float SaltPepperThreshold { get; set; }

        /// <summary>
        ///     The offset of pixel value (adds the parameter to every pixel value)
        /// </summary>
        public float Offset { get; set; }

        /// <summary>
        /// The corrector never reads these properties.
        /// </summary>
        [Obsolete]
        public bool ExpectPostDarkCurrent { get; set; }
        [Obsolete]
        public int PostDrop { get; set; }
        [Obsolete]
        public int SegmentSize { get; set; }
    }
}
