/*
 * Holds a list of adjustment parameters of one kind, accessed by list position. The constructor
 * creates the list, and AddValue recreates it if it was set to null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class DeviceAdjustParams
    {

        public DeviceAdjustParams()
        {
            AdjustParams = new List<DeviceAdjustParam>();
        }

        [XmlElement(ElementName = "ADJUST_PARAM_KIND")]
        public DEVICE_ADJUSTMENT ADJUST_PARAM_KIND;

        [XmlElement(ElementName = "AdjustParams")]
        public System.Collections.Generic.List<DeviceAdjustParam> AdjustParams { get; set; }

        /// <summary>
        /// index is a list position, not a parameter key. An index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException, and a null list throws NullReferenceException.
        /// </summary>
        public DeviceAdjustParam GetValue(int index)
        {
            return AdjustParams[index];
        }

        public void SetValue(int index, DeviceAdjustParam value)
        {
            AdjustParams[index] = value;
        }

        public void AddValue(DeviceAdjustParam param)
        {
            if (AdjustParams == null)
                AdjustParams = new System.Collections.Generic.List<DeviceAdjustParam>();
            AdjustParams.Add(param);
        }
    }
}
