/*
 * Serializable settings for data processing, with XML element names fixed by attributes and
 * separate output lists for projection, volume, pan and TDI data. The constructor supplies
 * defaults, and XmlSerializer keeps them for any scalar element the document leaves out.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    [Serializable]
    public class DataProcessingConfiguration
    {
		#region const definitions

		/// <summary>
		/// The constructor writes this value into Version; a deserialized document's own Version
		/// element overwrites it.
		/// </summary>
		private const int VERSION = 2;
		
		#endregion
		
		#region ctor

		public DataProcessingConfiguration()
		{
			Version = VERSION;
            CorrOutputMode = CorrOutputMode.Default;
            ApplyReconstruction = true;
            LogfileRetentionDays = 90;

            // The lists start empty rather than null, so callers can enumerate them or add to them
            // without a null check.
            VolumeOutput = new List<VolumeInformation>();
            ProjectionOutput = new List<ProjectionInformation>();
            PanOutput = new List<PanInformation>();
            TdiOutput = new List<TdiInformation>();
        }

        #endregion

        [XmlElement(ElementName = "Version")]
        public int Version { get; set; }

        [XmlElement(ElementName = "CorrOutputMode")]
        public CorrOutputMode CorrOutputMode { get; set; }

        [XmlElement(ElementName = "LogfileRetentionDays")]
        public int LogfileRetentionDays { get; set; }

        [XmlElement(ElementName = "ApplyReconstruction")]
        public bool ApplyReconstruction { get; set; }

        /// <summary>
        /// The constructor does not set this, so it starts at the DicomMode value 0.
        /// </summary>
        [XmlElement(ElementName = "CreateDICOM")]
        public DicomMode CreateDICOM { get; set; }

        [XmlArray("ProjectionOutput"), XmlArrayItem("ProjectionInformation")]
        public List<ProjectionInformation> ProjectionOutput { get; set; }

        [XmlArray("VolumeOutput"), XmlArrayItem("VolumeInformation")]
        public List<VolumeInformation> VolumeOutput { get; set; }

        [XmlArray("PanOutput"), XmlArrayItem("PanInformation")]
        public List<PanInformation> PanOutput { get; set; }

        [XmlArray("TdiOutput"), XmlArrayItem("TdiInformation")]
        public List<TdiInformation> TdiOutput { get; set; }
    }
}
