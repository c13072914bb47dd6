/*
 * Top level of the report tree, grouping device nodes under one location string that serves as
 * both Value and Display. AddTestViewItem finds or creates the device node for a summary's
 * DeviceGuid and delegates to it, which in turn delegates to the sensor level. RemoveTestViewItem
 * follows the same route. Tests can be flattened into a list, optionally filtered by selection, or
 * into a dictionary keyed by test Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    public class LocationViewItem : ViewItem<string>
    {
        /// <summary>
        /// summary must not be null, because DeviceLocation is read from it for both value and
        /// display.
        /// </summary>
        public LocationViewItem(QualityCheckSummary summary, ReportViewType viewType) : 
            this(summary.DeviceLocation, summary.DeviceLocation, viewType)
        {
            SourceQualityCheckSummary = summary;
        }

        public LocationViewItem(string value, string display, ReportViewType viewType) : base(value, display)
        {
            DeviceViewItems = new List<DeviceViewItem>();
            ReportViewType = viewType;
        }

        public ReportViewType ReportViewType { get; set; }

        public string DeviceLocation => Display;

        public QualityCheckSummary SourceQualityCheckSummary { get; set; }

        public List<DeviceViewItem> DeviceViewItems { get; set; }

        public bool HasTestViewItems
        {
            get
            {
                return GetTestViewItems()?.Count > 0;
            }
        }

        /// <summary>
        /// Device values are nullable Guids compared with a plain Guid. SingleOrDefault throws if
        /// two devices share a value, which the add path prevents.
        /// </summary>
        private DeviceViewItem GetDeviceViewItem(Guid deviceId)
        {
            return DeviceViewItems.Where(it => it.Value == deviceId).SingleOrDefault();
        }

        /// <summary>
        /// A new device gets this location as its parent. The list is then replaced by a new list
        /// sorted by DeviceName, so any reference held to the old list goes stale. The
        /// DeviceViewItems setter itself does not sort, so an assigned list keeps its order until
        /// the next device is added.
        /// </summary>
        private DeviceViewItem AddDeviceViewItem(QualityCheckSummary summary, ReportViewType viewType)
        {
            DeviceViewItem result = GetDeviceViewItem(summary.DeviceGuid);
            if (result == null)
            {
                result= new DeviceViewItem(summary, this, viewType);
                DeviceViewItems.Add(result);
                DeviceViewItems = DeviceViewItems.OrderBy(it => it.DeviceName).ToList();
            }
            return result;
        }

        /// <summary>
        /// Tests are collected device by device, with each device's sensors in name order. Null
        /// device entries are skipped.
        /// </summary>
        public List<BaseTestViewItem> GetTestViewItems(bool? isSelected = null)
        {
            var result = new List<BaseTestViewItem>();
            if (DeviceViewItems != null)
            {
                foreach (var currentDeviceViewItem in DeviceViewItems)
                {
                    if (currentDeviceViewItem != null)
                    {
                        result.AddRange(currentDeviceViewItem.GetTestViewItems(isSelected));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike GetTestViewItems, the filter has no default value here, so callers must pass null
        /// explicitly to get every test.
        /// </summary>
        public Dictionary<Guid, BaseTestViewItem> GetTestViewItemsDictionary(bool? isSelected)
        {
            var result = new Dictionary<Guid, BaseTestViewItem>();
            var testViewItems = GetTestViewItems(isSelected);
            if (testViewItems != null && testViewItems.Count > 0)
            {
                foreach (var currentTestViewItem in testViewItems)
                {
                    // Dictionary.Add throws ArgumentException if two tests in the tree share a
                    // Guid, for example two items that both carry Guid.Empty.
                    result.Add(currentTestViewItem.Guid, currentTestViewItem);
                }
            }
            return result;
        }

        public BaseTestViewItem AddTestViewItem(QualityCheckSummary summary, ReportViewType viewType, double sortOrder)
        {
            BaseTestViewItem result = null;
            if (summary != null)
            {
                var deviceViewItem = GetDeviceViewItem(summary.DeviceGuid);
                if (deviceViewItem == null)
                {
                    deviceViewItem= AddDeviceViewItem(summary, viewType);
                }
                if (deviceViewItem != null)
                {
                    result= deviceViewItem.AddTestViewItem(summary, viewType, sortOrder);
                }
            }
            return result;
        }

        /// <summary>
        /// Only the item's summary is passed on. The given instance itself is not handed down the
        /// tree by this method.
        /// </summary>
        public BaseTestViewItem AddTestViewItem(BaseTestViewItem viewItem, ReportViewType viewType, double sortOrder)
        {
            BaseTestViewItem result = null;
            if (viewItem?.SourceQualityCheckSummary != null)
            {
                result = AddTestViewItem(viewItem.SourceQualityCheckSummary, viewType, sortOrder);
            }
            return result;
        }

        /// <summary>
        /// Device and sensor nodes left empty after removal stay in the tree, so HasTestViewItems
        /// is the way to find nodes without tests.
        /// </summary>
        public void RemoveTestViewItem(BaseTestViewItem viewItem)
        {
            if (viewItem?.SourceQualityCheckSummary != null)
            {
                DeviceViewItem deviceViewItem = GetDeviceViewItem(viewItem.SourceQualityCheckSummary.DeviceGuid);
                if (deviceViewItem != null)
                {
                    deviceViewItem.RemoveTestViewItem(viewItem);
                }
            }
        }
    }
}
