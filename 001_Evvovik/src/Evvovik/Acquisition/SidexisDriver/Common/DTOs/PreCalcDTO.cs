/*
 * Holds precalculation data as a list of byte arrays, together with a version, a migration source
 * version and deletion bookkeeping. METADATA_KEY is a fixed string key for this type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.SidexisDriver.Common.DTOs
{
    [System.Serializable]
    public class PreCalcDTO
    {
        public PreCalcDTO()
        {
            // New instances report Version 1.0 and a null MigratedFromVersion, while a
            // deserialised instance takes the Version stored in the XML.
            Version = 1.0;
            PreCalcSIM = new List<byte[]>();
        }

        public static readonly string METADATA_KEY = "AcquisitionPreCalcFilesDto";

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

        /// <summary>
        /// This and EraserVersion have no XmlElement attribute, yet as public read/write properties
        /// they are still serialised under their property names.
        /// </summary>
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


        private List<byte[]> _preCalcSIM;
        /// <summary>
        /// Excluded from XML, so the byte arrays are never in the serialised form, and a
        /// deserialised object keeps the empty list from the constructor.
        /// </summary>
        [XmlIgnore]
        public List<byte[]> PreCalcSIM
        {
            get { return _preCalcSIM; }
            set { _preCalcSIM = value; }
        }
    }
}
