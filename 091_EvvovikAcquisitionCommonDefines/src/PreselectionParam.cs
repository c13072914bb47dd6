/*
 * Pairs a P2K_EO_FCTID_TYPE key with a 32-bit value for XML serialization; the copy constructor,
 * used by DeviceProgram's copy constructor, copies both fields and throws ArgumentNullException on
 * a null source.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class PreselectionParam
    {
        [XmlElement(ElementName = "Key")]
        public P2K_EO_FCTID_TYPE Key;
        [XmlElement(ElementName = "Value")]
        public Int32 Value;

        public PreselectionParam()
        {
        }

        public PreselectionParam(PreselectionParam source)
            : this()
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            Key = source.Key;
            Value = source.Value;
        }

    }
}
