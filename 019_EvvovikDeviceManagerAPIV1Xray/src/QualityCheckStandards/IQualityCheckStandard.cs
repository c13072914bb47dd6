using System;
using System.Collections.Generic;
using System.Globalization;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityCheckStandards
{
    /// <summary>
    /// Interface for QualityCheckStandard Implementations
    /// </summary>
    public interface IQualityCheckStandard
    {
        /// <summary>
        /// Gets the human-readable name of the quality check standard.
        /// Used also by the DeviceManager as the Tab-Header name of the correct view.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the ID by which the standard can be uniquely identified.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the device types that can run this quality check standard.
        /// </summary>
        string[] DeviceTypes { get; }

        /// <summary>
        /// Returns a list of constancy-test intervals that this quality check standard provides.
        /// </summary>
        IntervalRegistration[] IntervalRegistrations { get; }

        /// <summary>
        /// Gets or sets the regions of the quality check standard.
        /// </summary>
        RegionInfo[] Regions { get; set; }

        /// <summary>
        /// Runs an acceptance test for the given device using the provided standard.
        /// </summary>
        /// <param name="hardwareSet"></param>
        void ExecuteAcceptanceTest(HardwareSetInfo hardwareSet);

        /// <summary>
        /// Creates sensor view models for the specified set of quality checks.
        /// The implementation of each quality check standard defines the exact logic of selecting
        /// the appropriate sensor (detector).
        /// </summary>
        /// <param name="acceptanceTests">The acceptance tests to create view models for.</param>
        /// <returns>The created view models.</returns>
        IEnumerable<ConstancyTestSensorViewModel> CreateConstancyTestSensorViewModels(IList<AcceptanceQualityCheckInfo> acceptanceTests);
    }
}
