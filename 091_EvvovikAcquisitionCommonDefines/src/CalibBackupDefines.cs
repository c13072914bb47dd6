/*
 * Enumerations for the calibration backup operation requested and the backup state reported, with
 * explicit values starting at 0.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
	[Serializable]
	public class CalibBackupDefines
	{
		public enum BACKUP_FUNCTION : int
		{
			Backup = 0,
			Restore = 1,
			Install = 2,
			GetBackupInfo = 3,
		}

		public enum BACKUP_STATE : int
		{
			Ok = 0,
			BackupFilesMissing = 1,
			DeviceFilesMissing = 2,
			InstallationRequired = 3
		}
	}
}
