/*
 * A DataResult that carries a list of sensor calibration backups, identified by the fixed
 * OrderResultType "CalibBackupResult".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
	[Serializable]
	public class CalibBackupDataResult : DataResult
	{

	
		[XmlElement(ElementName = "SensorBackupList")]
		public List<SensorCalibBackupData> SensorBackupList { get; set; }

		public override string OrderResultType
		{
			get 
			{ 
				return "CalibBackupResult"; 
			}
		}


	}
}
