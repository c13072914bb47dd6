/*
 * Treats acceptance and constancy quality checks the same way: each counts as migrated once a
 * Standard is assigned, and as not migrated while Standard is null.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions
{
    static class QualityCheckExtensions
    {
        public static bool IsMigrated(this AcceptanceQualityCheckInfo qualityCheckInfo)
        {
            return qualityCheckInfo.Standard != null;
        }

        public static bool IsMigrated(this ConstancyQualityCheckInfo qualityCheckInfo)
        {
            return qualityCheckInfo.Standard != null;
        }
    }
}
