/*
 * Names one calibration file together with its main and sub calibration type, for XML
 * serialization.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
	[System.Serializable]
	public class CalibData
	{
		[XmlElement(ElementName = "FileName")]
		public string FileName { get; set; }

		[XmlElement(ElementName = "MainType")]
		public CALIB_MAIN_TYPE MainType { get; set; }

		[XmlElement(ElementName = "SubType")]
		public CALIB_SUB_TYPE SubType { get; set; }

		/// <summary>
		/// Starts with an empty file name and both types unknown, so a freshly built record never
		/// has a null FileName.
		/// </summary>
		public CalibData()
		{
			FileName = "";
			MainType = CALIB_MAIN_TYPE.CALIB_MAIN_TYPE_UNKNOWN;
			SubType = CALIB_SUB_TYPE.CALIB_TYPE_UNKNOWN;
		}

		/// <summary>
		/// There is no null check: a null argument throws NullReferenceException.
		/// </summary>
		public CalibData(CalibData calibData)
		{
			FileName = calibData.FileName;
			MainType = calibData.MainType;
			SubType = calibData.SubType;
		}

		#region [Methods]

		public override string ToString()
		{
			return string.Format("FileName: {0}\r\nMaintype: {1}\r\nSubType:{2}\r\n", this.FileName, this.MainType, this.SubType);
		}
		#endregion [Methods]
	}
}
