/*
 * Initialize yields MigrationStatistics; Start takes a CancellationToken and yields a
 * MigrationState, which the property also exposes.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    public interface IDatabaseMigration
    {
        Task<MigrationState> Start(CancellationToken token);
        Task<MigrationStatistics> Initialize();
        MigrationState MigrationState { get; }
    }
}
