/*
 * Carries a single byte array of stitching data for XML serialisation, alongside a static
 * namespace string and a metadata key.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.SidexisDriver.Common.DTOs
{
    [Serializable]
    public class StitchingDTO
    {
        public StitchingDTO()
        {
        }

        public static readonly string NAMESPACE = "http://evvovik.com/2014/09/AcquisitionStitchedImageDto.xsd";
        public static readonly string METADATA_KEY = "AcquisitionStitchingDTO";

        private byte[] _stitchingDpInfo;
        /// <summary>
        /// XmlSerializer writes the array as base64 text, and leaves the element out when the array
        /// is null.
        /// </summary>
        [XmlElement(ElementName = "StitchingDpInfo")]
        public byte[] StitchingDpInfo
        {
            get { return _stitchingDpInfo; }
            set { _stitchingDpInfo = value; }
        }
    }
}
