/*
 * Device level of the location, device, sensor and test tree, keyed by the nullable device Guid.
 * Adding a test routes its summary to the sensor node matching HardwareSetGuid and creates that
 * node on first use. Removal follows the same route. Sensor nodes are kept ordered by SensorName,
 * and GetTestViewItems flattens the tests of all sensors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    public class DeviceViewItem : ViewItem<Guid?>
    {
        private List<SensorViewItem> _sensorViewItems;

        public DeviceViewItem(QualityCheckSummary summary, LocationViewItem parentLocationViewItem, ReportViewType viewType) : this(summary, viewType)
        {
            ParentLocationViewItem = parentLocationViewItem;
        }

        /// <summary>
        /// summary is dereferenced, so it must not be null. The device name becomes the display
        /// text.
        /// </summary>
        public DeviceViewItem(QualityCheckSummary summary, ReportViewType viewType) : 
            this(summary.DeviceGuid, summary.DeviceName, viewType)
        {
            SourceQualityCheckSummary = summary;
        }

        public DeviceViewItem(Guid? value, string display, ReportViewType viewType) : base(value, display)
        {
            SensorViewItems = new List<SensorViewItem>();
            ReportViewType = viewType;
        }

        public bool HasTestViewItems
        {
            get
            {
                // This rebuilds the whole flattened list on each read just to test whether it has
                // any entries.
                return GetTestViewItems()?.Count > 0;
            }
        }

        public ReportViewType ReportViewType { get; set; }

        public string DeviceName => Display;

        public QualityCheckSummary SourceQualityCheckSummary { get; set; }

        public List<SensorViewItem> SensorViewItems
        {
            get
            {
                return _sensorViewItems;
            }
            // Sorting replaces the field with a new list, so after assignment the caller's list is
            // no longer the stored one, and later additions do not show up in it.
            set
            {
                _sensorViewItems = value;
                SortSensorViewItems();
            }
        }

        public LocationViewItem ParentLocationViewItem { get; set; }

        /// <summary>
        /// Empty when the device has no parent location.
        /// </summary>
        public string ParentLocationId
        {
            get
            {
                string result = string.Empty;
                if (ParentLocationViewItem != null)
                {
                    result = ParentLocationViewItem.DeviceLocation;
                }
                return result;
            }
        }

        /// <summary>
        /// The optional isSelected filter is passed unchanged to each sensor, and null sensor
        /// entries are skipped.
        /// </summary>
        public List<BaseTestViewItem> GetTestViewItems(bool? isSelected = null)
        {
            var result = new List<BaseTestViewItem>();
            if (SensorViewItems != null)
            {
                foreach (var currentSensorViewItem in SensorViewItems)
                {
                    if (currentSensorViewItem != null)
                    {
                        result.AddRange(currentSensorViewItem.GetTestViewItems(isSelected));
                    }
                }
            }
            return result;
        }

        private SensorViewItem GetSensorViewItem(Guid sensorId)
        {
            // SingleOrDefault throws InvalidOperationException if two sensors share the same
            // Value. The add path checks this lookup first so that this cannot happen through it.
            return SensorViewItems.Where(it => it.Value == sensorId).SingleOrDefault();
        }

        /// <summary>
        /// An existing sensor is reused. A new one gets this device as its parent, is appended, and
        /// the list is then re-sorted, so its position depends on SensorName and not on insertion
        /// order.
        /// </summary>
        private SensorViewItem AddSensorViewItem(QualityCheckSummary summary, ReportViewType viewType)
        {
            SensorViewItem result = GetSensorViewItem(summary.HardwareSetGuid);
            if (result == null)
            {
                result = new SensorViewItem(summary, viewType, this);
                SensorViewItems.Add(result);
                SortSensorViewItems();
            }
            return result;
        }

        /// <summary>
        /// Returns null for a null summary. Otherwise it returns whatever the matching sensor's
        /// AddTestViewItem returns, with sortOrder passed down unchanged.
        /// </summary>
        public BaseTestViewItem AddTestViewItem(QualityCheckSummary summary, ReportViewType viewType, double sortOrder)
        {
            BaseTestViewItem result = null;
            if (summary != null)
            {
                var sensorViewItem = GetSensorViewItem(summary.HardwareSetGuid);
                if (sensorViewItem == null)
                {
                    sensorViewItem = AddSensorViewItem(summary, viewType);
                }
                if (sensorViewItem != null)
                {
                    result = sensorViewItem.AddTestViewItem(summary, viewType, sortOrder);
                }
            }
            return result;
        }

        /// <summary>
        /// Removal goes through the sensor found by the summary's HardwareSetGuid. Sensor nodes
        /// left without tests stay in the list.
        /// </summary>
        public void RemoveTestViewItem(BaseTestViewItem viewItem)
        {
            if (viewItem?.SourceQualityCheckSummary != null)
            {
                SensorViewItem sensorViewItem = GetSensorViewItem(viewItem.SourceQualityCheckSummary.HardwareSetGuid);
                if (sensorViewItem != null)
                {
                    sensorViewItem.RemoveTestViewItem(viewItem);
                }
            }
        }

        #region private members
        /// <summary>
        /// OrderBy is a stable sort, so sensors with equal names keep their relative order.
        /// </summary>
        private void SortSensorViewItems()
        {
            if (_sensorViewItems != null)
            {
                _sensorViewItems = _sensorViewItems.OrderBy(it => it.SensorName).ToList();
            }
        }
        #endregion
    }
}
