/*
 * Migrates one hardware set by parsing its current name into a type and a UID, then writing a
 * record with a localized name, that UID and that type under the original Guid. A name without an
 * underscore is treated as already migrated and reported as success. If the update fails with
 * error code 417, a "_migrated" suffix is added to the UID, the update is repeated and that set is
 * deactivated. Every exception is logged and turned into false, so callers only see the bool.
 */
using System;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Common.Exceptions;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Properties;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.HardwareSet
{
    internal class HardwareSetMigration : IHardwareSetMigration
    {
        private readonly IQualityCheckDeviceService _qualityCheckDeviceService;
        private readonly IQualityCheckReportService _qualityCheckReportService;

        public HardwareSetMigration(IQualityCheckDeviceService qualityCheckDeviceService,
            IQualityCheckReportService qualityCheckReportService)
        {
            _qualityCheckDeviceService = qualityCheckDeviceService;
            _qualityCheckReportService = qualityCheckReportService;
        }

        #region IHardwareSetMigrator

        public async Task<bool> Start(HardwareSetInfo hardwareSet, IMigrationLogger log)
        {
            log.Info("Start migrating hardware set {hardwareSet}", hardwareSet);
            try
            {
                // A null or empty name makes the constructor throw, and the outer catch turns that
                // into false.
                HardwareSetUidParser parser = new HardwareSetUidParser(hardwareSet.Name);

                if (!parser.CanParse())
                {
                    log.Warn("Could not find an underscore in the property HardwareSetUId. Is the hardware set already migrated?");
                    // Returns true without writing anything to the server.
                    return true;
                }

                // A name such as "PAN_1234" gives PAN and "1234"; a prefix with no known type
                // token throws, which ends in false.
                HardwareSetType hardwareSetType = parser.GetHwSetType();
                string uid = parser.GetUid();

                log.Debug("Extracted hardware set type {hardwareSetType} and UID {uid}",
                    hardwareSetType, uid);

                // A name ending in an underscore, like "PAN_", leaves an empty UID and fails
                // before any server call.
                if (string.IsNullOrEmpty(uid))
                {
                    log.Error("Uid must not be empty");
                    return false;
                }

                try
                {
                    // The original Guid is copied, so the new data is written for the same
                    // hardware set.
                    HardwareSetInfo newHardwareSet = new HardwareSetInfo
                    {
                        Name = GetLocalizedName(hardwareSetType),
                        HardwareSetUId = uid,
                        HardwareSetType = hardwareSetType,
                        Guid = hardwareSet.Guid
                    };

                    await _qualityCheckDeviceService.UpdateHardwareSetAsync(newHardwareSet);
                }
                catch (ApiException ex)
                {
                    // when hardware set with given uid already exists on server.
                    if (ex.ErrorCode != 417)
                    {
                        throw;
                    }

                    log.Warn("Hardware set with uid {uid} already exists? Sidexis server message: {message}", uid,
                        ex.Message);

                    // "1234" becomes "1234_migrated"; if this second update also fails, its
                    // exception goes to the outer catch.
                    string newUid = uid + "_migrated";

                    HardwareSetInfo newHardwareSet = new HardwareSetInfo
                    {
                        Name = GetLocalizedName(hardwareSetType),
                        HardwareSetUId = newUid,
                        HardwareSetType = hardwareSetType,
                        Guid = hardwareSet.Guid
                    };

                    await _qualityCheckDeviceService.UpdateHardwareSetAsync(newHardwareSet);

                    log.Info("Updated hardware set to uid {newUid}", newUid);

                    log.Debug("Deactivating hardware set {uid}", newUid);

                    // Deactivation is keyed by the suffixed UID, not the original one.
                    await _qualityCheckDeviceService.DeactivateHardwareSet(newUid);

                    log.Info("Deactivated hardware set {uid}", newUid);
                }

                log.Info("Hardware set migrated successfully!");

                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Hardware set migration failed");
                return false;
            }
        }

        #endregion IHardwareSetMigrator

        /// <summary>
        /// Only PAN, CEPH and DVT have localized names; any other type throws.
        /// </summary>
        private string GetLocalizedName(HardwareSetType type)
        {
            switch (type)
            {
                case HardwareSetType.PAN:
                    return Resources.HardwareSetName_PAN;

                case HardwareSetType.CEPH:
                    return Resources.HardwareSetName_Ceph;

                case HardwareSetType.DVT:
                    return Resources.HardwareSetName_DVT;
            }

            throw new ArgumentOutOfRangeException("Only extraoral hardware set types are supported");
        }
    }
}
