/*
 * Enumerations for the calibration backup operations and the backup states. Ok is zero, so an
 * unset BACKUP_STATE value reads as Ok.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class CalibBackupDefines
    {
        public enum BACKUP_FUNCTION
        {
            Backup = 0,
            Restore,
            Install,
            GetBackupInfo
        }

        public enum BACKUP_STATE
        {
            Ok = 0,
            BackupFilesMissing,
            DeviceFilesMissing,
            InstallationRequired
        } ;

        public CalibBackupDefines()
        {
        }
    } ;
}
