/*
 * Holds post-filter settings serializable as a Params element: a filter type, a store-result flag
 * and a raw XML string. The string is hidden from the serializer and passed through an XElement
 * property, so it is written as nested XML rather than escaped text.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace Evvovik.DataProcessing.Plugins.OmegaPostFilter
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class OmegaPostFilterParameter
    {
        public enum OmegaParamType
        {
            DCS_PAN,
            DCS_APKP,
            SPCS_PAN,
            SPCS_APKP,
            CEPH,
            CEPH_APKP,
            FP_PAN,
            FP_PAN_APKP,
            BWPLUS_PAN
        }

        public OmegaParamType OmegaType;

        public bool StoreFilterResult = true;

        public OmegaPostFilterParameter(OmegaParamType type)
        {
            this.OmegaType = type;
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; this one defaults the type to DCS_PAN.
        /// </summary>
        public OmegaPostFilterParameter() : this(OmegaParamType.DCS_PAN) { }

        [XmlIgnore]
        public string NativeXmlParams { get; set; }
        [XmlElement("NativeXmlParams")]
        public XElement NativeXmlParamsSerialization
        {
            get
            {
                try
                {
                    // A null or malformed string makes parsing throw; returning null keeps
                    // serialization going.
                    return XDocument.Parse(NativeXmlParams).Root;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set { NativeXmlParams = value.ToString(SaveOptions.DisableFormatting); }
        }
    }
}
