/*
 * Keeps live migration counts for display: the constructor subscribes to PropertyChanged on every
 * item and computes once, and each later change on any item recomputes everything. A recalculation
 * rebuilds ItemCounts with one entry per runtime item type in a fixed type order. It then updates
 * the overall NotMigrated, Failed and Progress values, which raise change notifications through
 * SetProperty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Properties;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus
{
    /// <summary>
    /// One row of per-type counts. Its properties are plain auto-properties, so rows are filled
    /// once at creation and replaced on each recalculation rather than updated.
    /// </summary>
    public class MigrationItemCount : BindableBase
    {
        public string ItemTypeDisplayName { get; set; }
        public int TotalItems { get; set; }
        public int NotMigrated { get; set; }
        public int Failed { get; set; }
    }

    public class MigrationStatistics : BindableBase
    {
        private readonly IList<IMigrationItem> _migrationItems;
        private double _progress;
        private int _notMigrated;
        private int _failed;

        public MigrationStatistics(List<IMigrationItem> migrationItems)
        {
            ItemCounts = new ObservableCollection<MigrationItemCount>();

            // The list reference itself is kept, so All and HasItems read its current contents
            // each time they are asked.
            _migrationItems = migrationItems;

            foreach (IMigrationItem item in migrationItems)
            {
                item.PropertyChanged += MigrationItemOnPropertyChanged;
            }

            CalculateMigrationStats();
        }

        private void MigrationItemOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change, not only State, triggers a full recalculation, which is handed
            // to UIDispatcherContext.BeginInvoke rather than run inline.
            UIDispatcherContext.BeginInvoke(CalculateMigrationStats);
        }

        public ObservableCollection<MigrationItemCount> ItemCounts { get; }

        public int All => _migrationItems.Count;

        public int NotMigrated
        {
            get => _notMigrated;
            private set => SetProperty(ref _notMigrated, value);
        }

        public int Failed
        {
            get => _failed;
            private set => SetProperty(ref _failed, value);
        }

        public bool HasItems => _migrationItems.Any();

        public double Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        private void CalculateMigrationStats()
        {
            ItemCounts.Clear();

            // Items are grouped by their runtime type and sorted by GetItemTypeOrder; an unknown
            // type gets -1, so it lists first with an empty display name. NotMigrated counts every
            // state except Migrated, so failed items appear in both NotMigrated and Failed.
            IEnumerable<MigrationItemCount> itemCounts = _migrationItems
                .GroupBy(it => it.GetType())
                .OrderBy(it => GetItemTypeOrder(it.Key))
                .Select(g => new MigrationItemCount()
                {
                    ItemTypeDisplayName = GetItemTypeDisplayName(g.Key),
                    NotMigrated = g.Count(it => it.State != ItemMigrationState.Migrated),
                    Failed = g.Count(it => it.State == ItemMigrationState.Failed),
                    TotalItems = g.Count()
                });

            ItemCounts.AddRange(itemCounts);

            NotMigrated = _migrationItems.Count(it => it.State != ItemMigrationState.Migrated);
            Failed = _migrationItems.Count(it => it.State == ItemMigrationState.Failed);

            // Percentage of migrated items: with 4 items and 1 not migrated, 100.0 / 4 * 3 = 75.
            Progress = 100.0 / All * (All - NotMigrated);
        }

        private string GetItemTypeDisplayName(Type type)
        {
            if (type == typeof(DeviceMigrationItem))
            {
                return Resources.Device;
            }

            if (type == typeof(HardwareSetMigrationItem))
            {
                return Resources.HardwareSet;
            }

            if (type == typeof(AcceptanceTestMigrationItem))
            {
                return Resources.AcceptanceQualityCheck;
            }

            if (type == typeof(ConstancyTestMigrationItem))
            {
                return Resources.ConstancyQualityCheck;
            }

            return string.Empty;
        }

        /// <summary>
        /// These order values fix the rows as devices, hardware sets, acceptance tests, then
        /// constancy tests.
        /// </summary>
        private int GetItemTypeOrder(Type type)
        {
            if (type == typeof(DeviceMigrationItem))
            {
                return 0;
            }

            if (type == typeof(HardwareSetMigrationItem))
            {
                return 1;
            }

            if (type == typeof(AcceptanceTestMigrationItem))
            {
                return 2;
            }

            if (type == typeof(ConstancyTestMigrationItem))
            {
                return 3;
            }

            return -1;
        }
    }
}
