/*
 * Pairs one adjustment parameter key with a double value; for example, ToString gives
 * "DeviceAdjustParam: P2K_EO_ADJ_S1_MEASURE=1.5".
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class DeviceAdjustParam
    {
        [XmlElement(ElementName = "Key")]
        public AdjustmentDefines.ADJUSTMENT_PARAMS Key { get; set; }

        [XmlElement(ElementName = "Value")]
        public double Value { get; set; }

        public override string ToString()
        {
            return string.Format("DeviceAdjustParam: {0}={1}", Key, Value);
        }

    }
}
