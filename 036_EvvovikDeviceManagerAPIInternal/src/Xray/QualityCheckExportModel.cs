using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using System;

namespace Evvovik.DeviceManager.API.Internal.Xray
{
    /// <summary>
    /// Holds necessary data to export to XML.
    /// </summary>
    public class QualityCheckExportModel
    {
        /// <summary>
        /// Gets the QualityCheck Id
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets the AcceptanceTest Id
        /// </summary>
        public Guid AcceptanceTestGuid { get; set; }

        /// <summary>
        /// Gets the device Name
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets a value whether this is an acceptance test
        /// </summary>
        public bool IsAcceptanceTest
        {
            // Derived on every read, so it stays in step when either Guid is changed.
            get
            {
                // Two default (all-zero) Guids also compare equal, so a model with neither Guid
                // set reports true.
                return this.AcceptanceTestGuid.Equals(this.Guid);
            }
        }

        /// <summary>
        /// Gets the Hardware Set type
        /// </summary>
        public HardwareSetType? HardwareSetType { get; set; }

        /// <summary>
        /// Gets the execution date the check has been run
        /// </summary>
        public DateTime ExecutionDate { get; set; }

        /// <summary>
        /// Gets the quality check name
        /// </summary>
        public string Name { get; set; }
    }
}
