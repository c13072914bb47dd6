/*
 * Carries one device configuration command for XML exchange: a state text, a version, a function
 * id that selects the operation, and a raw data payload. The copy constructor duplicates the
 * payload into a fresh array, so the copy and the source never share bytes.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class DeviceConfigData
    {
		/// <summary>
		/// The ids defined here are 0 and 0x80 through 0x85. Because the enum is nested, outside
		/// code refers to it as DeviceConfigData.CFG_Data_FunctionId.
		/// </summary>
		public enum CFG_Data_FunctionId
		{
			P2K_SET_CFG_DATA_FCT = 0,
            P2K_SET_CFG_DATA_FCT_SUBMIT_FOD_ACCESS_KEY = 0x80,
			P2K_SET_CFG_DATA_FCT_DO_WARMSTART = 0x81,
			P2K_SET_CFG_DATA_FCT_REGISTER_CB_SENSOR_UNIT = 0x82,
			P2K_SET_CFG_DATA_FCT_REGISTER_XG3D_SENSOR_UNIT = 0x83,
			P2K_SET_CFG_DATA_FCT_ONE_SHOT_CONFIG_START = 0x84,
			P2K_SET_CFG_DATA_FCT_ONE_SHOT_CONFIG_STOP = 0x85
		}; /* enum CFG_Data_FunctionId */

        [XmlElement(ElementName = "State")]
        public string State { get; set; }

        [XmlElement(ElementName = "Version")]
        public short Version { get; set; }

        [XmlElement(ElementName = "FunctionId")]
        public CFG_Data_FunctionId FunctionId { get; set; }

        /// <summary>
        /// XmlSerializer writes the byte array as base64 text.
        /// </summary>
        [XmlElement(ElementName = "Data")]
        public byte[] Data { get; set; }

        public DeviceConfigData()
        {
            State = "";
            Version = 0;
            FunctionId = CFG_Data_FunctionId.P2K_SET_CFG_DATA_FCT;
            Data = new byte[0];
        }

        public DeviceConfigData(DeviceConfigData deviceConfigData)
        {
            State = deviceConfigData.State;
            Version = deviceConfigData.Version;
            FunctionId = deviceConfigData.FunctionId;
            // Count() on a byte array gives its length; a null Data in the source throws here.
            Data = new byte[deviceConfigData.Data.Count()];
            System.Buffer.BlockCopy(deviceConfigData.Data, 0, Data, 0, deviceConfigData.Data.Count());
        }
    }
}
