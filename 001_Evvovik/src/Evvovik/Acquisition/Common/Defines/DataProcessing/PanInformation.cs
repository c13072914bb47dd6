/*
 * Describes one entry of the PanOutput list as a value type, with each mode written as an XML
 * element of the same name. Because it is a struct, an entry read from a list is a copy and must
 * be written back after changes.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public struct PanInformation
    {
        [XmlElement(ElementName = "ReconstructionMode")]
        public ReconstructionMode ReconstructionMode { get; set; }

        /// <summary>
        /// Named like a switch but typed as an enum, so the XML holds the enum value's name rather
        /// than true or false.
        /// </summary>
        [XmlElement(ElementName = "AutoFocusEnabled")]
        public AutoFocusMode AutoFocusEnabled { get; set; }

        [XmlElement(ElementName = "PanImageHeight")]
        public PanImageHeightMode PanImageHeight { get; set; }

        [XmlElement(ElementName = "ApplyGapCorrection")]
        public GapCorrectionMode ApplyGapCorrection { get; set; }

        [XmlElement(ElementName = "OmegaMode")]
        public OmegaMode OmegaMode { get; set; }

        [XmlElement(ElementName = "WriteGapMask")]
        public GapImageMode WriteGapMask { get; set; }

        [XmlElement(ElementName = "WritePrePostProcImage")]
        public PrePostProcMode WritePrePostProcImage { get; set; }

        [XmlElement(ElementName = "WritePreCalcImages")]
        public PreCalcMode WritePreCalcImages { get; set; }

        [XmlElement(ElementName = "CreateDICOM")]
        public DicomMode CreateDICOM { get; set; }

        /// <summary>
        /// A public field, not a property; XmlSerializer still writes it, and it stays null until
        /// set.
        /// </summary>
        [XmlElement(ElementName = "BaseName")]
        public string BaseName;
    }
}
