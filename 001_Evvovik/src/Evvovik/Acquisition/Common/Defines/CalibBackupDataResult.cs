/*
 * Data carried by a calibration backup order result. SensorCalibBackupData describes one sensor's
 * backup, and CalibBackupDataResult holds a list of them under a fixed order result type. The XML
 * element names are fixed by attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class SensorCalibBackupData
    {
        public SensorCalibBackupData()
        {
            SerialNumber = "";
            SensorType = "";
            // new DateTime() equals DateTime.MinValue, so an entry that was never filled in has
            // the earliest possible time and the state BackupFilesMissing.
            CreationDate = new DateTime();
            BackupState = CalibBackupDefines.BACKUP_STATE.BackupFilesMissing;
        }

        public SensorCalibBackupData(SensorCalibBackupData backupInfo)
        {
            SerialNumber = backupInfo.SerialNumber;
            SensorType = backupInfo.SensorType;
            CreationDate = backupInfo.CreationDate;
            BackupState = backupInfo.BackupState;
        }

        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }

        [XmlElement(ElementName = "SensorType")]
        public string SensorType { get; set; }

        [XmlElement(ElementName = "CreationDate")]
        public DateTime CreationDate { get; set; }

        [XmlElement(ElementName = "BackupState")]
        public CalibBackupDefines.BACKUP_STATE BackupState { get; set; }
    }

    [Serializable]
    public class CalibBackupDataResult : DataResult
    {
        public override string OrderResultType
        {
            get { return "CalibBackupResult"; }
        }

        [XmlElement(ElementName = "SensorBackupList")]
        public List<SensorCalibBackupData> SensorBackupList { get; set; }
    }
}
