using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList
{
    public class ReportListDataUtil
    {
        private readonly ILogger _log;

        public ReportListDataUtil(ILoggerFactory loggerFactory)
        {
            _log = loggerFactory.GetLogger(GetType());
        }

        /// Convert the QualityCheckSummaries into the corresponding tree structures that the report list on the
        /// device manager uses.
        public List<LocationViewItem> ConvertToTreeViewItems(ReportViewType viewType,
            IList<QualityCheckSummary> qualityCheckSummariesAT,
            IList<QualityCheckSummary> qualityCheckSummariesAtFiltered,
            IList<QualityCheckSummary> qualityCheckSummariesCT,
            IList<QualityCheckSummary> qualityCheckSummariesCtComplete)
        {
            // Keeps every unfiltered acceptance test that a shown constancy test points to, so a
            // constancy test still gets its parent and its sensor node when the acceptance test
            // itself was filtered out.
            var additionalATSummaries = qualityCheckSummariesAT
                .Where(it => qualityCheckSummariesCT.Any(a => a.AcceptanceTestGuid.Equals(it.Guid))).ToList(); //for CTs locked behind AT filter
            var allFilteredAtSummaries = new Dictionary<Guid, QualityCheckSummary>();
            // Filtered summaries go in first, so on a duplicate Guid the instance from the
            // filtered list is the one kept and used for the tree.
            AddRangeIfNotPresent(ref allFilteredAtSummaries, qualityCheckSummariesAtFiltered); //contains All filtered Summaries
            AddRangeIfNotPresent(ref allFilteredAtSummaries, additionalATSummaries); //plus some ATs for the CTs

            Dictionary<string, LocationViewItem> locations = GetLocationViewItemsDictionary(viewType, allFilteredAtSummaries.Values, string.Empty); //Get Locations based on the AT Summaries.
            // Locations, devices and sensors are built only from acceptance test summaries, so a
            // sensor with constancy tests but no acceptance test in this merged set gets no node
            // and its constancy tests are not shown.
            var  devices = GetDeviceViewItemsDictionary(viewType, allFilteredAtSummaries.Values, locations, string.Empty, null); //Get devices based on the devices in the AT-Summaries.
            var sensors = GetSensorViewItemsDictionary(viewType, allFilteredAtSummaries.Values, devices, string.Empty, null, null);//Get sensors based on the sensors in the AT-Summaries.

            //now fill the tree.
            foreach (var location in locations.Values)
            {//loop over all locations found
                // Devices are matched to a location by its Value and ordered by name; a device
                // whose location is missing or empty is in no location and so does not appear in
                // the returned tree.
                location.DeviceViewItems = devices.Values
                        .Where(it => it.ParentLocationId == location.Value)
                        .OrderBy(it => it.DeviceName)
                        .ToList();
            }
            foreach (var device in devices.Values)
            {//loop over all devices
                // Sensors keep the dictionary's enumeration order here, unlike devices, which are
                // sorted by name.
                device.SensorViewItems = sensors.Values
                        .Where(it => it.ParentDeviceId == device.Value)
                        .ToList();
            }

            //accumulate all "at" Summaries in the acceptanceTestViewsDictionary
            var acceptanceTestViewsDictionary = CreateAcceptanceTestDictionary(
                viewType, allFilteredAtSummaries.Values, sensors);

            // Must run after the acceptance test dictionary exists, because each constancy test
            // looks up its parent there by AcceptanceTestGuid.
            var constancyTestViewItems = CreateConstancyTestDictionary(viewType, qualityCheckSummariesCT, acceptanceTestViewsDictionary);

            foreach (var sensor in sensors.Values)
            {
                var sensorATs = acceptanceTestViewsDictionary.Values
                                     .Where(it => it.ParentSensorId == sensor.Value)
                                     .ToList();
                foreach (var qc in sensorATs)
                {
                    sensor.AddAcceptanceTestViewItem(qc);
                }


                // Constancy tests are matched on the summary's HardwareSetGuid rather than through
                // the parent acceptance test, so a constancy test without a found parent still
                // lands under its sensor.
                var sensorCTs = constancyTestViewItems.Values
                                    .Where(it => it.SourceQualityCheckSummary.HardwareSetGuid == sensor.Value)
                                    .ToList();
                foreach (var qc in sensorCTs)
                {
                    sensor.AddConstancyTestViewItem(qc);
                }

                //find out how many ATs and CTs there are in total, in order to show the count ("more")
                var countForSensorCTsComplete =
                    qualityCheckSummariesCtComplete.Count(it => it.HardwareSetGuid == sensor.Value);
                // The total counts every unfiltered acceptance test of the sensor, while the shown
                // count may include extra ones pulled in for constancy tests; e.g. 2 ATs and 3 CTs
                // shown out of 5 ATs and 10 CTs gives a button of 5 of 15.
                var summariesAtComplete =
                    qualityCheckSummariesAT.Count(it => it.HardwareSetGuid == sensor.Value);
                sensor.AddShowMoreButtonViewItem(new ShowMoreButtonViewItem(sensorCTs.Count + sensorATs.Count,
                    countForSensorCTsComplete + summariesAtComplete));
            }
            return locations.Values.ToList();
        }

        /// <summary>
        /// Adds only Guids not yet present, so the first summary seen for a Guid wins and
        /// duplicates never throw.
        /// </summary>
        private static void AddRangeIfNotPresent(
            ref Dictionary<Guid, QualityCheckSummary> baseAtQualityCheckSummaries,
            IEnumerable<QualityCheckSummary> qualityCheckSummariesAtFiltered)
        {
            foreach (var qualityCheckSummary in qualityCheckSummariesAtFiltered)
            {
                if (baseAtQualityCheckSummaries.ContainsKey(qualityCheckSummary.Guid)) continue;
                baseAtQualityCheckSummaries.Add(qualityCheckSummary.Guid,qualityCheckSummary);
            }
        }

        /// <summary>
        /// Every constancy test becomes a view item even when its parent cannot be set; the missing
        /// link is only logged.
        /// </summary>
        private Dictionary<Guid, ConstancyTestViewItem> CreateConstancyTestDictionary(
            ReportViewType viewType,
            IEnumerable<QualityCheckSummary> qualityCheckSummariesCT, Dictionary<Guid, AcceptanceTestViewItem> atDictionary)
        {
            var constancyTestViewItems = new Dictionary<Guid, ConstancyTestViewItem>();
            foreach (var qc in qualityCheckSummariesCT)
            {
                var viewItem = new ConstancyTestViewItem(qc, viewType);
                if (qc.AcceptanceTestGuid != null)
                {
                    if (atDictionary.ContainsKey(qc.AcceptanceTestGuid.Value))
                    {
                        viewItem.ParentAcceptanceTestViewItem = atDictionary[qc.AcceptanceTestGuid.Value];
                    }
                    else
                    {
                        _log.Warn($"CT can't initialize parent: {viewItem} ");
                    }
                }
                else
                {
                    _log.Warn($"CT can't initialize parent: {viewItem} ");
                }

                // Dictionary.Add throws if two constancy tests share the same Value, so input
                // Guids must be unique.
                constancyTestViewItems.Add(viewItem.Value, viewItem);
            }

            return constancyTestViewItems;
        }

        /// <summary>
        /// Acceptance tests whose sensor is unknown are still added but keep no parent, so they
        /// match no sensor in the tree.
        /// </summary>
        private static Dictionary<Guid, AcceptanceTestViewItem> CreateAcceptanceTestDictionary(
            ReportViewType viewType,
            IEnumerable<QualityCheckSummary> qualityCheckSummariesAT,
            Dictionary<Guid, SensorViewItem> sensors)
        {
            var acceptanceTestViewsDictionary = new Dictionary<Guid, AcceptanceTestViewItem>();
            foreach (var qc in qualityCheckSummariesAT)
            {
                var viewItem = new AcceptanceTestViewItem(qc, viewType);
                if (sensors.ContainsKey(qc.HardwareSetGuid))
                {
                    viewItem.ParentSensorId = qc.HardwareSetGuid;
                    viewItem.ParentSensorViewItem = sensors[qc.HardwareSetGuid];
                }

                // Throws on a duplicate Value; callers pass the de-duplicated values from
                // AddRangeIfNotPresent.
                acceptanceTestViewsDictionary.Add(viewItem.Value, viewItem);
            }

            return acceptanceTestViewsDictionary;
        }

        /// <summary>
        /// Adds a Quality Check Summary allocate in a List to the exportLocations. The List will be optionally
        /// created as a new List if the exportLocation List is null.
        /// </summary>
        /// <param name="exportLocations">The List to add the summary to.</param>
        /// <param name="viewItem">The Summary to add.</param>
        /// <returns>The created Summary as effective result for identifying, or NULL of failed.</returns>
        public BaseTestViewItem AddToExport(List<LocationViewItem> exportLocations, BaseTestViewItem viewItem)
        {
            BaseTestViewItem exportedItem = null;
            // A null item or an item without a source summary adds nothing and returns null.
            if (viewItem?.SourceQualityCheckSummary != null)
            {
                var summary = viewItem.SourceQualityCheckSummary;
                exportedItem = AddToExport(exportLocations, summary, viewItem.SortOrder);
            }

            return exportedItem;
        }

        /// <summary>
        /// Adds a Quality Check Summary allocate in a List to the exportLocations. The List will be optionally
        /// created as a new List if the exportLocation List is null.
        /// </summary>
        /// <param name="exportLocations">The List to add the summary to.</param>
        /// <param name="summary">The Summary to add.</param>
        /// <param name="sortOrder">The sortOrder for the item to be created (depends if it's an AT item or not).
        ///     If > 0 then asc by ReportCreated, if == 0 then desc by ReportCreated, if < 0 => show constancy tests first.</param>
        /// <returns>The created Summary as effective result for identifying, or NULL of failed.</returns>
        public BaseTestViewItem AddToExport(List<LocationViewItem> exportLocations,
            QualityCheckSummary summary,
            double sortOrder)
        {
            BaseTestViewItem exportedItem = null;
            // A list created here is local to this call, so the caller never sees the new location
            // and the returned item is the only result.
            if (exportLocations == null)
            {
                exportLocations = new List<LocationViewItem>();
            }

            // SingleOrDefault throws if two locations share the same DeviceLocation; adding always
            // reuses an existing location, which keeps them unique.
            var location = exportLocations.Where(it => summary != null && it.DeviceLocation == summary.DeviceLocation).SingleOrDefault();
            if (location == null && summary != null)
            {
                location = new LocationViewItem(summary, ReportViewType.ExportReport);
                exportLocations.Add(location);
            }

            if (location != null)
            {
                // Items are always added as ExportReport view type, whatever view the source item
                // came from.
                exportedItem = location.AddTestViewItem(summary, ReportViewType.ExportReport, sortOrder);
            }

            if (exportedItem != null)
            {
                // Only the new export item is flagged; the flag on the source item passed in is
                // not changed here.
                exportedItem.IsOnExportList = true;
            }

            return exportedItem;
        }

        /// <summary>
        /// Removes a Quality Check Summary allocate in a List to the exportLocations. 
        /// Also removes parent locations, devices and sensors that have no children.
        /// </summary>
        /// <param name="exportLocations">The List to remove the summary from.</param>
        /// <param name="viewItem">The Summary to remove.</param>
        public void RemoveFromExport(List<LocationViewItem> exportLocations, BaseTestViewItem viewItem)
        {
            if (exportLocations == null)
            {
                return;
            }

            if (viewItem?.SourceQualityCheckSummary != null)
            {
                // The location is found by DeviceLocation, the same key used when adding, so it
                // must not change between add and remove.
                var location = exportLocations.Where(it => it.DeviceLocation == viewItem.SourceQualityCheckSummary.DeviceLocation).SingleOrDefault();
                if (location != null)
                {
                    location.RemoveTestViewItem(viewItem);
                    if (!location.HasTestViewItems)
                    {
                        // Only an empty location is pruned here; empty devices or sensors inside a
                        // remaining location are left for CleanExportLocationList.
                        exportLocations.Remove(location);
                    }
                }
                // The flag is cleared even when no matching location was found.
                viewItem.IsOnExportList = false;
            }
        }

        /// <summary>
        /// Removes all empty items. Compares also to other existing export items.
        /// </summary>
        /// <param name="exportLocations"></param>
        public void CleanExportLocationList(List<LocationViewItem> exportLocations)
        {
            if (exportLocations == null)
            {
                return;
            }

            // Locations go first so the loops below only walk locations that still hold tests.
            exportLocations.RemoveAll(item => !item.HasTestViewItems);
            foreach (var location in exportLocations)
            {
                location.DeviceViewItems.RemoveAll(item => !item.HasTestViewItems);

                foreach (var device in location.DeviceViewItems)
                {
                    // Sensors are pruned after their device list is pruned, so only devices that
                    // still hold tests are visited.
                    device.SensorViewItems.RemoveAll(item => !item.HasTestViewItems);
                }
            }
        }

        /// Find all locations in the quality check summaries. The location of the device is used as identifier.
        /// If a locationId is set, then the locations are filtered by this string.
        public List<LocationViewItem> GetLocationViewItems(
            ReportViewType viewType,
            IEnumerable<QualityCheckSummary> summariesAT,
            string locationId)
        {
            var locations = GetLocationViewItemsDictionary(viewType, summariesAT, locationId);
            // Sorted by Display for the filter list; the tree build uses the unsorted dictionary
            // instead.
            return locations.Values.OrderBy(v => v.Display).ToList();
        }

        /// Find all locations in the quality check summaries. The location of the device is used as identifier.
        /// If a locationId is set, then the locations are filtered by this string.
        private static Dictionary<string, LocationViewItem> GetLocationViewItemsDictionary(
            ReportViewType viewType,
            IEnumerable<QualityCheckSummary> summariesAT,
            string locationId)
        {
            Dictionary<string, LocationViewItem> locations = new Dictionary<string, LocationViewItem>();

            // if there is a location ID in make filter settings, use it, otherwise use all locations
            if (!string.IsNullOrEmpty(locationId))
            {
                // The filter is an exact, case-sensitive match on DeviceLocation.
                summariesAT = summariesAT.Where(it => it.DeviceLocation == locationId);
            }

            foreach (var qualityCheckSummary in summariesAT)
            {
                // Summaries with a null or empty location are skipped, and the first summary seen
                // for a location supplies its view item.
                if (!string.IsNullOrEmpty(qualityCheckSummary?.DeviceLocation) &&
                    !locations.ContainsKey(qualityCheckSummary.DeviceLocation))
                {
                    var newViewItem = new LocationViewItem(qualityCheckSummary, viewType);
                    locations.Add(qualityCheckSummary.DeviceLocation, newViewItem);
                }
            }

            return locations;
        }

        /// Returns a list of all devices for a location in the quality check summaries. The location of the device is used as identifier.
        /// If a locationId is set, then the devices are filtered by it.
        public List<DeviceViewItem> GetDeviceViewItems(
            ReportViewType viewType,
            IEnumerable<QualityCheckSummary> summariesAT,
            string locationId,
            Guid? deviceId)
        {
            var locations = GetLocationViewItemsDictionary(viewType, summariesAT, locationId);
            var devices = GetDeviceViewItemsDictionary(viewType, summariesAT, locations, locationId, deviceId);
            return devices.Values.OrderBy(v => v.Display).ToList();
        }

        private static Dictionary<Guid, DeviceViewItem> GetDeviceViewItemsDictionary(
            ReportViewType viewType,
            IEnumerable<QualityCheckSummary> summariesAT,
            Dictionary<string, LocationViewItem> parentLocations,
            string locationId,
            Guid? deviceId)
        {
            Dictionary<Guid, DeviceViewItem> devices = new Dictionary<Guid, DeviceViewItem>();

            // if there is a location ID in make filter settings, use it, otherwise use all locations
            if (!string.IsNullOrEmpty(locationId))
            {
                // This repeats the location filter because the dictionary helpers are also called
                // on their own, each taking the raw summaries.
                summariesAT = summariesAT.Where(it => it.DeviceLocation == locationId);
            }

            // if there is a device ID in make filter settings, use it, otherwise use all devices
            if (deviceId.HasValue)
            {
                summariesAT = summariesAT.Where(it => it.DeviceGuid == deviceId);
            }

            foreach (var qualityCheckSummary in summariesAT)
            {
                // An empty DeviceGuid is skipped, and the first summary of each device is the one
                // used to build it.
                if (qualityCheckSummary == null || qualityCheckSummary.DeviceGuid == Guid.Empty ||
                    devices.ContainsKey(qualityCheckSummary.DeviceGuid))
                {
                    continue;
                }

                var newViewItem = new DeviceViewItem(qualityCheckSummary, viewType);
                devices.Add(qualityCheckSummary.DeviceGuid, newViewItem);
                // A device whose DeviceLocation is not among the parent locations is still
                // returned but has no parent set.
                if (qualityCheckSummary.DeviceLocation != null &&
                    parentLocations.ContainsKey(qualityCheckSummary.DeviceLocation))
                {
                    newViewItem.ParentLocationViewItem = parentLocations[qualityCheckSummary.DeviceLocation];
                }
            }

            return devices;
        }

        /// Returns a list of all sensors for a device in the quality check summaries. The location of the device is used as identifier.
        /// If a locationId or deviceId is set, then the sensors are filtered by them.
        public List<SensorViewItem> GetSensorViewItems(
            ReportViewType viewType,
            IEnumerable<QualityCheckSummary> summariesAT,
            string locationId,
            Guid? deviceId,
            Guid? sensorId)
        {
            var locations = GetLocationViewItemsDictionary(viewType, summariesAT, locationId);
            var devices = GetDeviceViewItemsDictionary(viewType, summariesAT, locations, locationId, deviceId);
            var sensors = GetSensorViewItemsDictionary(viewType, summariesAT, devices, locationId, deviceId, sensorId);
            return sensors.Values.OrderBy(v => v.Display).ToList();
        }

        private static Dictionary<Guid, SensorViewItem> GetSensorViewItemsDictionary(
            ReportViewType viewType,
            IEnumerable<QualityCheckSummary> summariesAT,
            Dictionary<Guid, DeviceViewItem> parentDevices,
            string locationId,
            Guid? deviceId,
            Guid? sensorId)
        {
            Dictionary<Guid, SensorViewItem> sensors = new Dictionary<Guid, SensorViewItem>();

            // if there is a location ID in make filter settings, use it, otherwise use all locations
            if (!string.IsNullOrEmpty(locationId))
            {
                summariesAT = summariesAT.Where(it => it.DeviceLocation == locationId);
            }

            // if there is a device ID in make filter settings, use it, otherwise use all devices
            if (deviceId.HasValue)
            {
                summariesAT = summariesAT.Where(it => it.DeviceGuid == deviceId);
            }

            // if there is a sensor ID in make filter settings, use it, otherwise use all sensors
            if (sensorId.HasValue)
            {
                summariesAT = summariesAT.Where(it => it.HardwareSetGuid == sensorId);
            }

            foreach (var qualityCheckSummary in summariesAT)
            {
                // An empty HardwareSetGuid is skipped; sensors are keyed by HardwareSetGuid, the
                // same id that ParentSensorId and CT matching use.
                if (qualityCheckSummary == null || qualityCheckSummary.HardwareSetGuid == Guid.Empty ||
                    sensors.ContainsKey(qualityCheckSummary.HardwareSetGuid))
                {
                    continue;
                }

                var newViewItem = new SensorViewItem(qualityCheckSummary, viewType);
                sensors.Add(qualityCheckSummary.HardwareSetGuid, newViewItem);
                if (parentDevices.ContainsKey(qualityCheckSummary.DeviceGuid))
                {
                    newViewItem.ParentDeviceViewItem = parentDevices[qualityCheckSummary.DeviceGuid];
                    // ParentDeviceId is set only when the parent device exists, so a sensor
                    // without one matches no device in the tree.
                    newViewItem.ParentDeviceId = qualityCheckSummary.DeviceGuid;
                }
            }
            return sensors;
        }
    }
}
