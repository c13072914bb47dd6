/*
 * Holds corrected raw image data together with its version, migration source, deletion flag and
 * eraser version. It has the same shape as the precalculation DTO but starts at version 2.
 * Corrected byte arrays are collected through AddCorrectedRawData into a list that XML
 * serialization skips, so only the scalar properties reach XML.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.SidexisDriver.Common.DTOs
{
    public class RawImageDTO
    {
        public RawImageDTO()
        {
            // The integer 2 converts implicitly to the double property.
            Version = 2;

            RawDataCorrected = new List<byte[]>();
        }

        // else two args are needed thgougth entire chain for creating a new list
        public RawImageDTO(long eraserVersion):this()
        {
            EraserVersion = eraserVersion;
        }

        [XmlElement(ElementName = "Version")]
        public double Version { get; set; }

        [XmlElement(
            ElementName = "MigratedFromVersion"
        )]
        public double? MigratedFromVersion { get; set; }

        public bool DeletionStarted { get; set; }

        public long EraserVersion { get; set; }

        [XmlIgnore]
        public List<byte[]> RawDataCorrected { get; set; }

        /// <summary>
        /// Appends the array without copying or checking it: a null argument becomes a null entry,
        /// and the call throws if RawDataCorrected has been set to null.
        /// </summary>
        public void AddCorrectedRawData(byte[] correctedRawData)
        {
            RawDataCorrected.Add(correctedRawData);
        }

        #region static 
        public static readonly string METADATA_KEY = "Evvovik.Acquisition.SidexisServer.DTOs.RawImageDTO";
        #endregion
    }
}
