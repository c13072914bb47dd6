/*
 * Guards a processing run by comparing available memory and disk space, in GB, against
 * configurable thresholds. Check runs the memory test and then the disk test, and each can be
 * switched off by its flag. A test that falls short throws a DataProcessingI18nException. That
 * exception carries an English message plus a localized one, built from a translator format string
 * and the culture supplied by the language manager.
 */
namespace Evvovik.DataProcessing.Server.DPManager {
	using System.IO;
	using Evvovik.DataProcessing.Base.Exceptions;
	using Evvovik.DataProcessing.Tools.CommonUtils;
	using Evvovik.DataProcessing.Tools.Logging;
	using Evvovik.DataProcessing.Server.Interfaces;

	public class DPRessourceChecker : IDPRessourceChecker {
		private Logger _logger = new Logger("DPRessourceChecker");

		private IDPLanguageManager _languageManager;
		/// <summary>
		/// Directory whose volume is measured; CheckDiscSpace creates it first if it is missing.
		/// </summary>
		private string _diskSpaceDirectory;


		public DPRessourceChecker(IDPLanguageManager languageManager, string diskSpaceDirectory) {
			_languageManager = languageManager;
			_diskSpaceDirectory = diskSpaceDirectory;

			// some sane defaults:
			MemoryRequiredGB = 7.5;
			CheckMemoryActive = true;

			// Both checks start enabled with these thresholds until a caller changes the
			// properties.
			DiskSpaceRequiredGB = 3.7;
			CheckDiskSpaceActive = true;
		}

		#region IDPRessourceChecker Members

		public bool CheckDiskSpaceActive { get; set; }
		public double DiskSpaceRequiredGB { get; set; }
		public bool CheckMemoryActive { get; set; }
		public double MemoryRequiredGB { get; set; }

		/// <summary>
		/// Memory is tested before disk, and a failure throws at once, so a memory shortfall means
		/// the disk test never runs. A disabled memory check logs a warning, while a disabled disk
		/// check only logs info.
		/// </summary>
		public void Check() {
			if (CheckMemoryActive) {
				CheckMemory();
			} else {
				_logger.Warn("Check for memory deactivated");
			}

			if (CheckDiskSpaceActive) {
				CheckDiscSpace();
			} else {
				_logger.Info("Check for disk space deactivated");
			}
		}

		public void CheckMemory() {
			// TotalAvailableMemoryBytes is the installed total (or the container limit), not the
			// currently free amount, so this passes on a busy machine with enough RAM installed.
			double freememory = System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
			// Divides by 2^30 bytes per GB, so 8589934592 bytes becomes 8.0 GB and passes the 7.5
			// GB default.
			freememory /= 1073741824.0;

			_logger.Info("{0} GB memory available, {1} GB required", freememory, MemoryRequiredGB);

			// The comparison is strict, so free memory exactly equal to the requirement passes.
			if (freememory < MemoryRequiredGB) {
				string message = string.Format("Not enough memory available: {0} GB needed but only {1} GB available", MemoryRequiredGB, freememory);
				string userMessage = message;
				string userString = _languageManager.GetTranslator().DPMANAGER_OOM_2PARAMS;
				System.IFormatProvider cultureInfo = _languageManager.GetCulture();
				// A malformed translated string must not hide the real error, so the
				// FormatException is caught and the English message, with the bad string appended,
				// is thrown instead.
				try {
					userMessage = string.Format(cultureInfo, userString, MemoryRequiredGB, freememory);
				} catch (System.FormatException) {
					userMessage += string.Format("; bad format string DPMANAGER_OOM_2PARAMS: \"{0}\"", userString);
				}
				throw new DataProcessingI18nException(message, userMessage);
			}
		}

		public void CheckDiscSpace() {
			// Creating the directory up front gives the free-space query an existing path to
			// measure.
			if (!Directory.Exists(_diskSpaceDirectory)) {
				_logger.Info("Directory {0} does not exist, creating it", _diskSpaceDirectory);
				Directory.CreateDirectory(_diskSpaceDirectory);
			}

			double freeDiskspace = DiskSpace.GetDiskFreeSpaceFreeBytesAvailableToCaller(_diskSpaceDirectory);
			freeDiskspace /= 1073741824.0;

			_logger.Info("{0} GB disk space available in '{1}', {2} GB required", freeDiskspace, _diskSpaceDirectory, DiskSpaceRequiredGB);

			if (freeDiskspace < DiskSpaceRequiredGB) {
				string message = string.Format("Not enough disk space available: {0} GB needed but only {1} GB available in \"{2}\"", DiskSpaceRequiredGB, freeDiskspace, _diskSpaceDirectory);
				string userMessage = message;
				string userString = _languageManager.GetTranslator().DPMANAGER_DISK_SPACE_LOW_3_PARAMS;
				System.IFormatProvider cultureInfo = _languageManager.GetCulture();
				try {
					// The translated string receives its arguments in this order: required GB,
					// free GB, directory.
					userMessage = string.Format(cultureInfo, userString, DiskSpaceRequiredGB, freeDiskspace, _diskSpaceDirectory);
				} catch (System.FormatException) {
					userMessage += string.Format("; bad format string DPMANAGER_DISK_SPACE_LOW_3_PARAMS: \"{0}\"", userString);
				}
				throw new DataProcessingI18nException(message, userMessage);
			}
		}

		#endregion
	}
}
