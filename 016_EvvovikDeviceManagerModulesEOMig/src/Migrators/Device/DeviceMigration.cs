/*
 * Moves one device's name and location from the old key-value metadata store into the quality
 * check device service, then empties the old metadata entry. Start skips devices already migrated;
 * otherwise Update loads and deserializes the stored metadata and sends an update, after which
 * DeleteMetadata overwrites the entry. Errors while loading or updating become a false result,
 * while errors while emptying the entry are only logged.
 */
using System;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Storage;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Common.Tools.IO;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Device
{
    internal class DeviceMigration : IDeviceMigration
    {
        private readonly IMetadataService _metadataService;
        private readonly IQualityCheckDeviceService _qualityCheckDeviceService;


        /// <param name="metadataService">Access to xray data - metadata stored</param>
        /// <param name="qualityCheckDeviceService">Access to xray data - devices stored</param>
        public DeviceMigration(IMetadataService metadataService, IQualityCheckDeviceService qualityCheckDeviceService)
        {
            _metadataService = metadataService;
            _qualityCheckDeviceService = qualityCheckDeviceService;
        }

        /// <summary>
        ///     Starts the device migration process for the given device.
        /// </summary>
        /// <param name="device">The device to migrate.</param>
        /// <param name="logger">The logger for tracking the migration progress.</param>
        /// <returns>True if the migration is successful; otherwise, false.</returns>
        public async Task<bool> Start(DeviceInfo device, IMigrationLogger logger)
        {
            try
            {
                logger.Info("Start migrating device {deviceId}", device.DeviceUid);
                // A device already migrated returns true without touching either service.
                if (!device.IsMigrated())
                {
                    // Update runs first because it reads the metadata that DeleteMetadata then
                    // overwrites; if Update throws, the entry is left intact for another attempt.
                    await Update(device, logger);
                    await DeleteMetadata(device, logger);
                }

                return true;
            }
            catch (Exception e)
            {
                // Every exception, including the FileNotFoundException for missing metadata, ends
                // here and returns false, which the pipeline turns into the Failed state through
                // SetIsSuccessful.
                logger.Error(e, "Migrating device {deviceId} failed", device.DeviceUid);
                return false;
            }
        }


        /// <summary>
        ///     Updates the device information in the respective service.
        /// </summary>
        /// <param name="device">The device to migrate.</param>
        /// <param name="logger">The logger for tracking the migration progress.</param>
        private async Task Update(DeviceInfo device, IMigrationLogger logger)
        {
            Evvovik.Acquisition.Common.Defines.Device metadata = await LoadDeviceMetadata(device, logger);

            // The uid and type come from the fetched device info, and only name and location come
            // from the stored metadata.
            var deviceInfo = new UpdateDeviceInfo(device.DeviceUid, device.DeviceType, metadata.Name, metadata.Location);
            await _qualityCheckDeviceService.UpdateDeviceAsync(device.DeviceUid, deviceInfo);

            logger.Info("Device {deviceId} migrated successfully.", device.DeviceUid);
        }

        private async Task<Evvovik.Acquisition.Common.Defines.Device> LoadDeviceMetadata(DeviceInfo device, IMigrationLogger logger)
        {
            // The entry is addressed by the device Guid, this key value, and the full name of the
            // metadata type as collection; DeleteMetadata uses the same three parts.
            var keyValue = "EO2";
            var collectionName = typeof(Evvovik.Acquisition.Common.Defines.Device).FullName;

            var metadata = await _metadataService.GetMetadataAsync(device.Guid, keyValue,collectionName);

            if (metadata == null)
            {
                // The path is built only for the log and exception message, and its first folder
                // is the first four characters of the Guid string.
                string pathStart = "PDATA/Metadata.KeyValueStore/" + device.Guid.ToString().Substring(0, 4);
                string path = $"{pathStart}/{device.Guid}/{keyValue}/{collectionName}";

                logger.Error("Could not find Metadata file: " + path);
                throw new System.IO.FileNotFoundException("Could not find device metadata file", path);
            }

            return XmlUtil.FromStreamOrDefault<Evvovik.Acquisition.Common.Defines.Device>(metadata, true);
        }

        private async Task DeleteMetadata(DeviceInfo device, IMigrationLogger logger)
        {
            try
            {
                var keyValue = "EO2";
                var collectionName = typeof(Evvovik.Acquisition.Common.Defines.Device).FullName;

                // The entry is overwritten with zero bytes instead of being removed.
                using (var emptyDeviceStream = new System.IO.MemoryStream(new byte[0]))
                {
                    await _metadataService.StoreMetadataAsync(device.Guid, emptyDeviceStream, keyValue,collectionName);
                }
            }
            catch (Exception e)
            {
                // The error is only logged, so a failed overwrite still lets Start return true
                // while the old metadata stays in place.
                logger.Error(e, "Could not overwrite device metadata file");
            }
        }
    }
}
