/*
 * Contract for migrating one ConstancyQualityCheckInfo, writing to the supplied logger and
 * completing with a boolean outcome.
 */
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck
{
    internal interface IConstancyQualityCheckMigration
    {
        Task<bool> Start(ConstancyQualityCheckInfo constancyQualityCheckInfo, IMigrationLogger logger);
    }
}
