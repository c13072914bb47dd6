/*
 * Wraps one byte array of stitching data, which is serialized as the StitchingDpInfo element;
 * XmlSerializer writes byte arrays as base64 text.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.SidexisDriver.Common.DTOs
{
    [Serializable]
    public class StitchingDTO
    {
        [XmlElement(ElementName = "StitchingDpInfo")]
        public byte[] StitchingDpInfo { get; set; }

        #region static 
        public static readonly string NAMESPACE = "StitchingDTO";
        public static readonly string METADATA_KEY = "Evvovik.Acquisition.SidexisServer.DTOs.StitchingDTO";
        #endregion
    }
}
