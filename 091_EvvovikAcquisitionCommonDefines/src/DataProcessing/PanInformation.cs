/*
 * Settings for one panoramic output entry, serialized as XML elements inside PanOutput, with each
 * option chosen from its own mode enum.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    /// <summary>
    /// Because this is a struct, reading an element from a List&lt;PanInformation&gt; yields a
    /// copy; assigning a member through the indexer does not compile, so changes must be written
    /// back as a whole value.
    /// </summary>
    public struct PanInformation
    {
        [XmlElement(ElementName = "ReconstructionMode")]
        public ReconstructionMode ReconstructionMode { get; set; }

        [XmlElement(ElementName = "AutoFocusEnabled")]
        public AutoFocusMode AutoFocusEnabled { get; set; }

        [XmlElement(ElementName = "PanImageHeight")]
        public PanImageHeightMode PanImageHeight { get; set; }

        [XmlElement(ElementName = "ApplyGapCorrection")]
        public GapCorrectionMode ApplyGapCorrection { get; set; }

        [XmlElement(ElementName = "OmegaMode")]
        public OmegaMode OmegaMode { get; set; }

        /// <summary>
        /// A public field rather than a property; XmlSerializer handles both, and it is null in a
        /// default instance.
        /// </summary>
        [XmlElement(ElementName = "BaseName")]
        public string BaseName;

        [XmlElement(ElementName = "WriteGapMask")]
        public GapImageMode WriteGapMask { get; set; }

        [XmlElement(ElementName = "WritePrePostProcImage")]
        public PrePostProcMode WritePrePostProcImage { get; set; }

        [XmlElement(ElementName = "WritePreCalcImages")]
        public PreCalcMode WritePreCalcImages { get; set; }

        [XmlElement(ElementName = "CreateDICOM")]
        public DicomMode CreateDICOM { get; set; }
    }
}
