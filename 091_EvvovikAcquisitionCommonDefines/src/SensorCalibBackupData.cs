/*
 * Records the backup status of one sensor's calibration data: serial number, sensor type text,
 * creation time and backup state, with a copy constructor.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class SensorCalibBackupData
    {
        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }

        [XmlElement(ElementName = "SensorType")]
        public string SensorType { get; set; }

        [XmlElement(ElementName = "CreationDate")]
        public DateTime CreationDate { get; set; }

        [XmlElement(ElementName = "BackupState")]
        public CalibBackupDefines.BACKUP_STATE BackupState { get; set; }

        /// <summary>
        /// The defaults treat a new record as having no backup: empty strings, DateTime.MinValue
        /// and BackupFilesMissing.
        /// </summary>
        public SensorCalibBackupData()
        {
            SerialNumber = "";
            SensorType = "";
            CreationDate = new DateTime();
            BackupState = CalibBackupDefines.BACKUP_STATE.BackupFilesMissing;
        }

        /// <summary>
        /// Member-wise copy of all four members; a null source throws before anything is set.
        /// </summary>
        public SensorCalibBackupData(SensorCalibBackupData backupInfo)
        {
            SerialNumber = backupInfo.SerialNumber;
            SensorType = backupInfo.SensorType;
            CreationDate = backupInfo.CreationDate;
            BackupState = backupInfo.BackupState;
        }
    }
}
