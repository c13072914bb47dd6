using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    /// <summary>
    /// Acceptance test node in the report tree; its constancy tests hang below it as children.
    /// </summary>
    public class AcceptanceTestViewItem : BaseTestViewItem
    {
        /// <summary>
        /// Links the item to its sensor node so the tree can be built incrementally as items
        /// arrive.
        /// </summary>
        public AcceptanceTestViewItem(QualityCheckSummary summary, ReportViewType viewType, SensorViewItem parentSensorViewItem) : 
            this(summary, viewType)
        {
            ParentSensorViewItem = parentSensorViewItem;
        }

        public AcceptanceTestViewItem(QualityCheckSummary source, ReportViewType viewType) 
            : base(viewType, source)
        {
            ConstancyTestViewItems = new List<ConstancyTestViewItem>();
            // The type code follows the current UI culture, so the same test gets a different file
            // name under German ("AP") than under any other culture ("AT").
            string typeCode = DeviceManagerLocalization.GetCurrentUICulture().Name == "de" ? "AP" : "AT";
            // Example: executed 2023-05-04 13:07:09 on device D, sensor S with English UI gives
            // "20230504T130709_AT_D_S". Fixed at construction; a later culture change does not
            // rename it.
            ReportFileName = $"{ExecutionDate:yyyyMMddTHHmmss}_{typeCode}_{DeviceName}_{SensorName}";
        }

        /// <summary>
        /// Gets or sets ParentSensorViewItem
        /// This is used for dynamically building a tree as we add test view items into
        /// </summary>
        public SensorViewItem ParentSensorViewItem { get; set; }

        /// <summary>
        /// Gets or sets the parent sensor id
        /// This is used for mapping test view items to exported accetance and constancy tests to generate reports
        /// </summary>
        public Guid ParentSensorId { get; set; }

        public List<ConstancyTestViewItem> ConstancyTestViewItems { get; set; }

        private ConstancyTestViewItem GetConstancyTestViewItem(Guid guid)
        {
            // SingleOrDefault throws if two children share a Guid; the Add methods keep Guids
            // unique so this holds.
            return ConstancyTestViewItems.Where(it => it.Value == guid).SingleOrDefault();
        }

        /// <summary>
        /// Returns the existing child when the Guid is already present, so callers always get the
        /// one instance in the tree. Null summary returns null.
        /// </summary>
        public ConstancyTestViewItem AddConstancyTestViewItem(QualityCheckSummary summary, ReportViewType viewType)
        {
            ConstancyTestViewItem result = null;
            if (summary != null)
            {
                //we need to prevent duplicate entries in our view item list and avoid to do a full rebuild due performance issues
                result = GetConstancyTestViewItem(summary.Guid);
                if (result == null)
                {
                    result= new ConstancyTestViewItem(summary, viewType, this);
                    ConstancyTestViewItems.Add(result);
                }
            }
            return result;
        }

        /// <summary>
        /// When an item with the same Guid exists the passed instance is not added and the existing
        /// one is returned instead; callers must use the return value.
        /// </summary>
        public ConstancyTestViewItem AddConstancyTestViewItem(ConstancyTestViewItem constancyTestViewItem)
        {
            ConstancyTestViewItem result = null;
            if (constancyTestViewItem != null)
            {
                //we need to prevent duplicate entries in our view item list and avoid to do a full rebuild due performance issues
                result = GetConstancyTestViewItem(constancyTestViewItem.Value);
                if (result == null)
                {
                    ConstancyTestViewItems.Add(constancyTestViewItem);
                    result = constancyTestViewItem;
                }
            }

            return result;
        }

        public void RemoveTestViewItem(ConstancyTestViewItem viewItem)
        {
            // Items without a source summary are ignored, matching the guard used by the other
            // Remove methods in the tree.
            if (viewItem?.SourceQualityCheckSummary != null)
            {
                if (ConstancyTestViewItems.Contains(viewItem))
                {
                    ConstancyTestViewItems.Remove(viewItem);
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Acceptance Test | Sort: {0} | Selected: {1} | OnExport: {2} | {3} | {4}",
                SortOrder, ToNumber(IsSelected), ToNumber(IsOnExportList), ExecutionDateDisplayShort, Guid);
        }
        private string ToNumber(bool b)
        {
            if (b == false)
            {
                return "0";
            }
            return "1";
        }
    }
}
