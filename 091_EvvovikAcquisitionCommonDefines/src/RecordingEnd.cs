/*
 * Maps the IMAGEDESCRIPTION XML written when a recording ends, with a DOSE section and an IMAGE
 * size section. Dose and Image are not created by any constructor, so they stay null until they
 * are set or deserialized.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [XmlRoot("IMAGEDESCRIPTION")]
    public class RecordingEnd
    {
        public string Version { get; set; }
        [XmlElement("DOSE")]
        public DoseType Dose { get; set; }

        [XmlElement("IMAGE")]
        public ImageSize Image { get; set; }

        public class DoseType
        {
            [XmlElement("TerminationState")]
            public long TerminationStateLong { get; set; }

            [XmlIgnore]
            public P2K_TAKE_TERMINATION_STATE TerminationState
            {
                get { return (P2K_TAKE_TERMINATION_STATE)TerminationStateLong; }
            }

            public long XrayDuration { get; set; }

            public long TotalDose { get; set; }

            [XmlElement("DoseAreaProduct")]
            public long DoseAreaProductLong { get; set; }

            /// <summary>
            /// The stored integer is divided by 100000, so 250000 reads as 2.5.
            /// </summary>
            [XmlIgnore]
            public float DoseAreaProduct
            {
                get { return (float)(DoseAreaProductLong / 100000d); }
            }

            public long CRCErrorCount { get; set; }

            public long ARCCount { get; set; }

            /// <summary>
            /// TerminationStateLong starts at 2, so the state view is cast from 2 when the XML has
            /// no TerminationState element.
            /// </summary>
            public DoseType()
            {
                TerminationStateLong = 2;
                XrayDuration = 0;
                TotalDose = 0;
                DoseAreaProductLong = 0;
                CRCErrorCount = 0;
                ARCCount = 0;
            }
        }
        /// <summary>
        /// Public fields, so XmlSerializer writes them as NoOfColums and NoOfRows elements.
        /// </summary>
        public class ImageSize
        {
            public long NoOfColums;
            public long NoOfRows;
            public ImageSize()
            {
                NoOfColums = 0;
                NoOfRows = 0;
            }
        }
    }
}
