/*
 * Contract for migrating one AcceptanceQualityCheckInfo, writing to the supplied logger and
 * completing with a boolean outcome.
 */
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck
{
    public interface IAcceptanceQualityCheckMigration
    {
        Task<bool> Start(AcceptanceQualityCheckInfo acceptanceQualityCheckInfo, IMigrationLogger logger);
    }
}
