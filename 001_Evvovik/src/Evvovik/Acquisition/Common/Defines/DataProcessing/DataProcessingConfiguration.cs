/*
 * Holds the data processing settings in XML-serialisable form: an output mode, log retention days,
 * a reconstruction switch, a version number and four lists of per-output entries. Attributes fix
 * the element and array names written to XML. XmlSerializer runs the parameterless constructor
 * first, so its defaults stay for any plain element the input leaves out.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    [System.Serializable]
    public class DataProcessingConfiguration
    {
        [XmlElement(ElementName = "CorrOutputMode")]
        public CorrOutputMode CorrOutputMode { get; set; }

        [XmlElement(ElementName = "LogfileRetentionDays")]
        public int LogfileRetentionDays { get; set; }

        [XmlElement(ElementName = "ApplyReconstruction")]
        public bool ApplyReconstruction { get; set; }

        /// <summary>
        /// Each list is written as a wrapper element holding one item element per entry, for
        /// example ProjectionOutput containing ProjectionInformation children.
        /// </summary>
        [XmlArray("ProjectionOutput"), XmlArrayItem("ProjectionInformation")]
        public List<ProjectionInformation> ProjectionOutput { get; set; }

        [XmlArray("VolumeOutput"), XmlArrayItem("VolumeInformation")]
        public List<VolumeInformation> VolumeOutput { get; set; }

        [XmlArray("PanOutput"), XmlArrayItem("PanInformation")]
        public List<PanInformation> PanOutput { get; set; }
        
        [XmlArray("TdiOutput"), XmlArrayItem("TdiInformation")]
        public List<TdiInformation> TdiOutput { get; set; }

        [XmlElement(ElementName = "Version")]
        public int Version { get; set; }

        /// <summary>
        /// Starts at Version 2, with reconstruction on and 90 days of log retention, and with empty
        /// lists so callers can add entries without null checks.
        /// </summary>
        public DataProcessingConfiguration()
        {
            Version = 2;
            CorrOutputMode = CorrOutputMode.Default;
            ApplyReconstruction = true;
            LogfileRetentionDays = 90;
            VolumeOutput = new List<VolumeInformation>();
            ProjectionOutput = new List<ProjectionInformation>();
            PanOutput = new List<PanInformation>();
            TdiOutput = new List<TdiInformation>();
        }
    }
}
