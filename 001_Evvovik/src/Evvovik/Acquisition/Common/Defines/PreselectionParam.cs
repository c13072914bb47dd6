/*
 * A serializable key and integer value pair stored in a device program's preselection list,
 * written as Key and Value elements, with a copy constructor for cloning.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class PreselectionParam
    {
        [XmlElement(ElementName="Key")]
        public P2K_EO_FCTID_TYPE Key;

        [XmlElement(ElementName="Value")]
        public int Value;

        public PreselectionParam()
        {
        }

        /// <summary>
        /// Both fields are value types, so the copy shares nothing with its source.
        /// </summary>
        public PreselectionParam(PreselectionParam source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            Key = source.Key;
            Value = source.Value;
        }
    }
}
