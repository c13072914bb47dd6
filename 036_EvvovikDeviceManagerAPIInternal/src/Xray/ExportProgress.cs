using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.Internal.Xray
{
    /// <summary>
    /// Contains progress details for xml export of a patient's radiographs.
    /// </summary>
    public class ExportProgress
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ExportProgress"/> class.
        /// </summary>
        /// <param name="allItems">The count of all items that need to be exported.</param>
        public ExportProgress(int allItems)
        {
            // Starts empty rather than null so callers can enumerate failures before any export
            // has run.
            FailedExports = new string[0];
            // Progress and FinishedItemsCount stay zero here; they are set by whoever drives the
            // export.
            AllItemsCount = allItems;
        }

        /// <summary>
        /// Export progress in percentage.
        /// </summary>
        public int Progress { get; set; }

        /// <summary>
        /// Names of the files which were not exported because of an exception.
        /// </summary>
        public IEnumerable<string> FailedExports { get; set; }

        /// <summary>
        /// Count of items that have been exported successfully.
        /// </summary>
        public int FinishedItemsCount { get; set; }

        /// <summary>
        /// Count of all items that need to be exported.
        /// </summary>
        public int AllItemsCount { get; set; }
    }
}
