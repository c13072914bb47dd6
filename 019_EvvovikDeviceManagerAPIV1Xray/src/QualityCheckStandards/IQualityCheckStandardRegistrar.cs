using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityCheckStandards
{
    /// <summary>
    /// Registrar for quality check standards.
    /// Plugins can obtain an instance of this service and register themselves as quality check standards.
    /// The host application can then use the known standards to perform quality checks.
    /// </summary>
    public interface IQualityCheckStandardRegistrar
    {
        /// <summary>
        /// Obtains the specific quality check standard identified by the provided id.
        /// </summary>
        /// <param name="id">The unique id of the specific quality check standard.</param>
        /// <returns>The requested quality check standard or null if no such standard exists.</returns>
        IQualityCheckStandard GetQualityCheckStandardById(Guid id);

        /// <summary>
        /// Obtains the available quality check standards for the specified OWS device.
        /// </summary>
        /// <param name="deviceType">The device type to get quality check standards for.</param>
        /// <returns>The list of known standards for the given device type.</returns>
        IEnumerable<IQualityCheckStandard> GetQualityCheckStandardForDeviceType(string deviceType);
    }
}
