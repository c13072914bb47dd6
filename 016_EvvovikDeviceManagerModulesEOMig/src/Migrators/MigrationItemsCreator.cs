/*
 * Flattens a list of devices into one list of migration items covering devices, hardware sets,
 * acceptance checks and their constancy children. Each child item takes its logger from its parent
 * item, so scoping added at one level carries down to all levels below.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    internal class MigrationItemsCreator
    {
        private readonly IMigrationLogger _logger;
        private List<IMigrationItem> _migrationItems;

        public MigrationItemsCreator(IMigrationLogger logger)
        {
            _logger = logger;
            _migrationItems = new List<IMigrationItem>();
        }


        public List<IMigrationItem> Create(List<DeviceInfo> devices)
        {
            // A new list is started on each call, so a reused creator returns only the items for
            // the devices passed in.
            _migrationItems = new List<IMigrationItem>();

            foreach (DeviceInfo device in devices)
            {
                CreateDeviceMigrationItem(device);
            }

            return _migrationItems;
        }

        private void CreateDeviceMigrationItem(DeviceInfo device)
        {
            var deviceItem = new DeviceMigrationItem(device, _logger);
            foreach (HardwareSetInfo hardwareSet in device.HardwareSets)
            {
                CreateHardwareSetItem(hardwareSet, deviceItem);
            }
            // The device item is added after all its descendants. Example: one device with two
            // hardware sets, each holding one acceptance check with two constancy children, gives
            // set, acceptance, constancy, constancy twice over and then the device, nine items in
            // all; the pipeline regroups them by kind anyway.
            _migrationItems.Add(deviceItem);
        }

        private void CreateHardwareSetItem(
            HardwareSetInfo hardwareSet,
            DeviceMigrationItem deviceItem)
        {
            var hardwareSetItem = new HardwareSetMigrationItem(hardwareSet, deviceItem.Logger);
            _migrationItems.Add(hardwareSetItem);
            foreach (AcceptanceQualityCheckInfo info in hardwareSet.QualityChecks)
            {
                CreateQualityCheckItems(info, hardwareSetItem);
            }
        }
        private void CreateQualityCheckItems(
            AcceptanceQualityCheckInfo acceptanceQualityCheckInfo,
            HardwareSetMigrationItem hwSetItem)
        {
            var qualityCheckItem = new AcceptanceTestMigrationItem(acceptanceQualityCheckInfo, hwSetItem.Logger);
            _migrationItems.Add(qualityCheckItem);

            foreach (ConstancyQualityCheckInfo child in acceptanceQualityCheckInfo.Children)
            {
                var constancyItem = new ConstancyTestMigrationItem(child, qualityCheckItem.Logger);
                _migrationItems.Add(constancyItem);
            }
        }
    }
}
