/*
 * Turns a device's newest acceptance tests into clickable overview entries. The data merger
 * supplies the latest acceptance test per hardware set and standard, and these are regrouped by
 * standard across all of the device's hardware sets. Each standard's registered implementation
 * builds sensor view models, which are copied into ConstancyTestEntryPoint objects with tooltips
 * and automation ids. A standard that is not registered, or whose view-model creation throws, is
 * logged and left out, while the other standards still produce entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Xray.QualityCheckStandards;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview.Models;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview
{
    public class EntryPointCreator
    {
        private readonly IQualityCheckStandardRegistrar _qualityCheckStandardRegistrar;
        private readonly ILogger<EntryPointCreator> _logger;

        public EntryPointCreator(
            IQualityCheckStandardRegistrar qualityCheckStandardRegistrar,
            ILogger<EntryPointCreator> logger)
        {
            _qualityCheckStandardRegistrar = qualityCheckStandardRegistrar;
            _logger = logger;
        }

        internal IList<ConstancyTestEntryPoint> Create(DeviceInfo owsDevice, ConstancyTestOverviewDataMerger dataMerger)
        {
            // Grouping by standard Guid joins tests of one standard from different hardware sets,
            // so each standard gets a single call below; groups keep the order in which their
            // first test appears.
            var latestaccTestsByStandard = dataMerger
                .GetLatestsAcceptanceTestsForEachHardwareSet(owsDevice.HardwareSets)
                .GroupBy(qc => qc.Standard.Guid);
            return CreateSensorViewModelsForStandard(latestaccTestsByStandard, owsDevice.DeviceUid);
        }

        private List<ConstancyTestEntryPoint> CreateSensorViewModelsForStandard(
            IEnumerable<IGrouping<Guid, AcceptanceQualityCheckInfo>> latestAccTestsByStandard, string owsDeviceDeviceUid)
        {
            var viewModels = new List<ConstancyTestEntryPoint>();

            foreach (var item in latestAccTestsByStandard)
            {
                var standardId = item.Key;

                var standard = _qualityCheckStandardRegistrar.GetQualityCheckStandardById(standardId);

                // An unregistered standard only loses its own entries; the loop moves on to the
                // next group.
                if (standard == null)
                {
                    _logger.Warn(
                        $"Could not find a registered quality check type '{standardId}'. Is the correct plugin missing?");
                    continue;
                }

                var latestAccTestsForThisStandard = item.ToList();

                // MapToViewModel is a lazy iterator, so it runs during AddRange inside this try;
                // errors raised while building the entries, not only those from
                // CreateConstancyTestSensorViewModels, are caught and logged here.
                try
                {
                    var sensorModels =
                        standard.CreateConstancyTestSensorViewModels(latestAccTestsForThisStandard);

                    var vm = MapToViewModel(sensorModels, item.Key, owsDeviceDeviceUid);
                    viewModels.AddRange(vm);
                }
                catch (Exception e)
                {
                    _logger.Error("Could not create sensor models for quality check standard " + standard.Name, e);
                }
            }

            return viewModels;
        }

        private static IEnumerable<ConstancyTestEntryPoint> MapToViewModel(
            IEnumerable<ConstancyTestSensorViewModel> sensorModels, Guid standardId, string owsDeviceDeviceUid)
        {
            // The index restarts at zero for each standard because this method is called once per
            // group; e.g. the third sensor model of standard S on device D gets an AutomationId
            // ending in Standard[S].Index[2].
            var i = 0;
            foreach (var item in sensorModels)
            {
                var constancyTestEntryPoint = new ConstancyTestEntryPoint
                {
                    AcceptanceQualityCheck = item.AcceptanceQualityCheck,
                    IconResourceKey = item.IconResourceKey,
                    Interval = item.Interval,
                    IntervalTooltip = string.Format(Resources.ConstancyOverview_IntervalTooltip, item.Interval),
                    IsOverdue = item.IsOverdue,
                    LastExecuted = item.LastExecuted,
                    LastExecutedTooltip = CreateLastExecutedTooltip(item),
                    OnClick = item.OnClick,
                    SensorName = item.SensorName,
                    ShowOverdueWarningIcon = item.ShowOverdueWarningIcon,
                    RequiresServiceMode = item.RequiresServiceMode
                };
                constancyTestEntryPoint.AutomationId =
                    $"ConstancyTestOverview.Device[{owsDeviceDeviceUid}].Standard[{standardId}].Index[{i++}]";
                constancyTestEntryPoint.Origin = item;

                yield return constancyTestEntryPoint;
            }
        }

        private static string CreateLastExecutedTooltip(ConstancyTestSensorViewModel sensorModel)
        {
            // A LastExecuted of DateTime.MinValue is treated as no execution, so the tooltip then
            // shows the acceptance test's creation date instead of a last run time.
            if (sensorModel.LastExecuted == DateTime.MinValue)
                return string.Format(Resources.ConstancyOverview_Tooltip_NoExecution,
                    sensorModel.AcceptanceQualityCheck.CreationDate);
            else
            {
                return string.Format(Resources.ConstancyOverview_Tooltip_LastExecution, sensorModel.LastExecuted);
            }
        }
    }
}
