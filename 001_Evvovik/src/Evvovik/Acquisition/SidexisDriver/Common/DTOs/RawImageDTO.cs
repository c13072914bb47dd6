/*
 * Collects corrected raw image data as byte arrays, with the same version, migration and deletion
 * fields as PreCalcDTO. New instances start at Version 2.0 with an empty list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.SidexisDriver.Common.DTOs
{
    public class RawImageDTO
    {
        public RawImageDTO()
        {
            Version = 2.0;
            RawDataCorrected = new List<byte[]>();
        }

        /// <summary>
        /// Runs the parameterless constructor first, so Version and the empty list are set before
        /// EraserVersion is assigned.
        /// </summary>
        public RawImageDTO(long eraserVersion)
            : this()
        {
            EraserVersion = eraserVersion;
        }

        public static readonly string METADATA_KEY = "RawImageDTO";

        private double _version;
        [XmlElement(ElementName = "Version")]
        public double Version
        {
            get { return _version; }
            set { _version = value; }
        }

        private double? _migratedFromVersion;
        [XmlElement(ElementName = "MigratedFromVersion")]
        public double? MigratedFromVersion
        {
            get { return _migratedFromVersion; }
            set { _migratedFromVersion = value; }
        }

        private bool _deletionStarted;

        public bool DeletionStarted
        {
            get { return _deletionStarted; }
            set { _deletionStarted = value; }
        }

        private long _eraserVersion;

        public long EraserVersion
        {
            get { return _eraserVersion; }
            set { _eraserVersion = value; }
        }


        private List<byte[]> _rawDataCorrected;
        /// <summary>
        /// Not written to XML, so after deserialisation it holds only the empty list from the
        /// constructor.
        /// </summary>
        [XmlIgnore]
        public List<byte[]> RawDataCorrected
        {
            get { return _rawDataCorrected; }
            set { _rawDataCorrected = value; }
        }

        /// <summary>
        /// Appends in call order without checks, so null or repeated arrays are stored as given. It
        /// throws NullReferenceException if RawDataCorrected was set to null.
        /// </summary>
        public void AddCorrectedRawData(byte[] correctedRawData)
        {
            this.RawDataCorrected.Add(correctedRawData);
        }
    }
}
