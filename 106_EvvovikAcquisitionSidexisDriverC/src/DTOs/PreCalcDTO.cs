/*
 * Carries precalculation data for XML serialization. Version and MigratedFromVersion map to named
 * elements, and the other scalar properties use their own names. The PreCalcSIM byte-array list is
 * left out of XML, so it must be stored some other way. Both constructors start at version 1.0
 * with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.SidexisDriver.Common.DTOs
{
    [Serializable]
    public class PreCalcDTO
    {
        public PreCalcDTO()
        {
            Version = 1.0;
            PreCalcSIM = new List<byte[]>();
        }

        // else two args are needed thgougth entire chain for creating a new list
        public PreCalcDTO(long eraserVersion):this()
        {
            // Chaining to the parameterless constructor sets Version and the empty list before
            // EraserVersion is assigned.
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

        /// <summary>
        /// XmlIgnore keeps these byte arrays out of the serialized XML.
        /// </summary>
        [XmlIgnore]
        public List<byte[]> PreCalcSIM { get; set; }

        #region static 
        public static readonly string METADATA_KEY = "Evvovik.Acquisition.SidexisServer.DTOs.PreCalcDTO";
        #endregion
    }
}
