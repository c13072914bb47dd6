/*
 * Loads the device tree through the data fetcher, flattens it into migration items, and runs the
 * items not yet migrated through the ordered pipeline. Initialize fetches the data and builds the
 * items and their statistics. Start calls Initialize when no items exist yet, hands the filtered
 * items to the pipeline and reports the overall state. Item states are shared: the pipeline sets
 * each processed item to Migrated or Failed, and MigrationState reads them back from the same
 * list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Threading;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    /// <summary>
    ///     The <see cref="DatabaseMigration" /> is responsible for migrating the database.
    /// </summary>
    internal class DatabaseMigration : IDatabaseMigration
    {
        private readonly DataBaseMigrationPipeline _dataBaseMigrationPipeline;
        private readonly QualityCheckStandardCreationGuard _qualityCheckStandardCreationGuard;
        private readonly IDataBaseDataFetcher _dataBaseDataFetcher;

        /// <summary>
        /// Filled by Initialize, and each call replaces it, so item states start again from what
        /// the fetched data reports as migrated.
        /// </summary>
        private List<IMigrationItem> _migrationItems;
        private readonly IMigrationLogger _logger;

        public DatabaseMigration(DataBaseMigrationPipeline dataBaseMigrationPipeline, QualityCheckStandardCreationGuard qualityCheckStandardCreationGuard, IMigrationLogger logger,
            IDataBaseDataFetcher dataBaseDataFetcher)
        {
            _dataBaseMigrationPipeline = dataBaseMigrationPipeline;
            _qualityCheckStandardCreationGuard = qualityCheckStandardCreationGuard;
            _logger = logger;
            _dataBaseDataFetcher = dataBaseDataFetcher;
        }

        /// <summary>
        ///     The current migration statistics (percentage, migrated, total)
        /// </summary>
        public MigrationStatistics Statistics { get; private set; }

        /// <summary>
        ///     The current migration state.
        /// </summary>
        public MigrationState MigrationState => DetermineState(_migrationItems);

        /// <summary>
        ///     Initializes the database migration process asynchronously.
        /// </summary>
        /// <returns>
        ///     A task representing the asynchronous operation.
        /// </returns>
        public async Task<MigrationStatistics> Initialize()
        {
            var sw = Stopwatch.StartNew();
            List<DeviceInfo> data = await _dataBaseDataFetcher.GetData();
            var creator = new MigrationItemsCreator(_logger);
            _migrationItems = creator.Create(data);

            _logger.Debug("Took me {ellapsed}ms to get database migration state", sw.ElapsedMilliseconds);

            // Statistics are built only here, so a Start that skips Initialize keeps the figures
            // from the last Initialize call.
            Statistics = new MigrationStatistics(_migrationItems);
            return Statistics;
        }

        /// <summary>
        ///     Starts the database migration process asynchronously.
        /// </summary>
        /// <param name="token">The cancellation token to monitor for cancellation.</param>
        /// <returns>The migration state after the migration process completes.</returns>
        public async Task<MigrationState> Start(CancellationToken token)
        {
            if (_migrationItems == null)
            {
                await Initialize();
            }

            // The STA thread runs for the whole migration and is stopped in the finally block on
            // success, failure and cancellation alike.
            BackgroundStaThread.Start();

            _logger.Info("******************************");
            _logger.Info("Start migration of database");
            _logger.Info("******************************");

            var stopWatch = Stopwatch.StartNew();
            // ToList materializes the filter, which the pipeline needs because it enumerates the
            // items three times.
            IList<IMigrationItem> itemsToMigrate = GetItemsToMigrate();
            _logger.Info("Items to migrate: {count}", itemsToMigrate.Count());
            try
            {
                await _dataBaseMigrationPipeline.Process(itemsToMigrate, token);
            }
            catch (OperationCanceledException)
            {
                _logger.Warn("Migration cancelled by user");
                // Rethrowing keeps cancellation visible to the caller, while the finally block
                // still resets the guard and stops the thread.
                throw;
            }
            finally
            {
                _qualityCheckStandardCreationGuard.Reset();
                _logger.Info("End migration of database. Time: {time}ms", stopWatch.ElapsedMilliseconds);

                BackgroundStaThread.Stop();
                // CompactOnce makes the following full collection compact the large object heap a
                // single time, after which the setting returns to its default.
                GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
                GC.Collect();
            }

            // The state is computed over all items, including those migrated before this run, not
            // just the ones sent to the pipeline.
            return MigrationState;
        }

        private IList<IMigrationItem> GetItemsToMigrate()
        {
            // Both NotMigrated and Failed items are selected, so calling Start again retries
            // earlier failures.
            return _migrationItems.Where(it => it.State != ItemMigrationState.Migrated).ToList();
        }

        private MigrationState DetermineState(List<IMigrationItem> migrationItems)
        {
            // All is true for an empty list, so having no items at all reports FullyMigrated.
            if (migrationItems.All(it => it.State == ItemMigrationState.Migrated))
            {
                return MigrationState.FullyMigrated;
            }

            if (migrationItems.Any(it => it.State == ItemMigrationState.Migrated || it.State == ItemMigrationState.Failed) == false)
            {
                return MigrationState.NotStarted;
            }

            // Example: states Migrated and NotMigrated fail the first check, pass this Any and
            // give PartlyMigrated, while two NotMigrated items give NotStarted above.
            if (migrationItems.Any(it => it.State == ItemMigrationState.Migrated || it.State == ItemMigrationState.Failed))
            {
                return MigrationState.PartlyMigrated;
            }

            return MigrationState.Unknown;
        }
    }
}
