using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Device;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.HardwareSet;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    /// <summary>
    ///     Processing pipeline for database migration.
    /// </summary>
    /// <remarks>
    ///     This pipeline ensures a necessary, ordered execution of migration tasks for database to prevent breaking database integrity.
    ///     The database storage requirements demand a strict order of operations, because each step depends heavily on data that has
    ///     been written in the preceding steps. Example:
    ///     Devices contain HardwareSets. HardwareSets contain Acceptances. Acceptances contain Constancy Tests.
    ///     Just 'pushing' data into database creates dependency chains that can only exist, if all necessary parent data is present.
    ///     To achieve that, this pipeline makes use of Parallelism introduced in TPL DataFlow via usage of the ActionBlock.
    ///     This sets up a pipeline, where each task (block) will run in parallel, in respect to data migration dependencies:
    ///     First we migrate Device and HardwareSets - because right now we know that after QualityChecks to keep parallelism for now and don't introduce
    ///     links between those data flows and are therefore independent of each other.
    ///     After the flow batches are finished and ensure the presence of parent dependency data, the QualityChecks blocks start to migrate the QualityChecks.
    /// </remarks>
    internal class DataBaseMigrationPipeline
    {
        private readonly IDeviceMigration _deviceMigration;
        private readonly IHardwareSetMigration _hardwareSetMigration;
        private readonly IAcceptanceQualityCheckMigration _acceptanceQualityCheckMigration;
        private readonly IConstancyQualityCheckMigration _constancyQualityCheckMigration;

        private ActionBlock<DeviceMigrationItem> _deviceMigrationBlock;
        private ActionBlock<HardwareSetMigrationItem> _hardwareSetMigrationBlock;
        private ActionBlock<AcceptanceTestMigrationItem> _atMigrationBlock;
        private ActionBlock<ConstancyTestMigrationItem> _ctMigrationBlock;

        /// <param name="deviceMigration">Device migration logic</param>
        /// <param name="hardwareSetMigration">HardwareSet migration logic</param>
        /// <param name="acceptanceQualityCheckMigration">Acceptance migration logic</param>
        /// <param name="constancyQualityCheckMigration">Constancy migration logic</param>
        public DataBaseMigrationPipeline(
            IDeviceMigration deviceMigration,
            IHardwareSetMigration hardwareSetMigration,
            IAcceptanceQualityCheckMigration acceptanceQualityCheckMigration,
            IConstancyQualityCheckMigration constancyQualityCheckMigration)
        {
            _deviceMigration = deviceMigration;
            _hardwareSetMigration = hardwareSetMigration;
            _acceptanceQualityCheckMigration = acceptanceQualityCheckMigration;
            _constancyQualityCheckMigration = constancyQualityCheckMigration;
        }

        /// <summary>
        ///     Processes a list of Migrations items asynchronously.
        /// </summary>
        /// <param name="items">The list of migration items to process.</param>
        /// <param name="token">The cancellation token to monitor for cancellation.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task Process(IEnumerable<IMigrationItem> items, CancellationToken token)
        {
            // Blocks are rebuilt on every call because a completed ActionBlock cannot accept items
            // again; each Process run gets fresh blocks bound to this token.
            Setup(token);

            foreach (IMigrationItem item in items)
            {
                // Acceptance and constancy items fall through here on purpose; each kind is sent only
                // after the blocks holding its parents have drained, so those parents already exist.
                // Unknown item types are dropped silently.
                switch (item)
                {
                    case DeviceMigrationItem deviceItem:
                        // SendAsync waits for the target to accept the item, and the token can
                        // cancel that wait as well as the block.
                        await _deviceMigrationBlock.SendAsync(deviceItem, token);
                        break;

                    case HardwareSetMigrationItem hwSetItem:
                        await _hardwareSetMigrationBlock.SendAsync(hwSetItem, token);
                        break;
                }
            }

            // Completing the device and hardware set blocks stops further input; waiting for them
            // ensures every parent device and hardware set exists before acceptance items are queued.
            _deviceMigrationBlock.Complete();
            _hardwareSetMigrationBlock.Complete();
            await Task.WhenAll(_deviceMigrationBlock.Completion, _hardwareSetMigrationBlock.Completion);

            foreach (IMigrationItem item in items)
            {
                switch (item)
                {
                    case AcceptanceTestMigrationItem atItem:
                        await _atMigrationBlock.SendAsync(atItem, token);
                        break;
                }
            }

            _atMigrationBlock.Complete();
            // This wait is the ordering barrier: every acceptance item has finished, whether it
            // succeeded or failed, before any constancy item is queued. If the acceptance block
            // faults or is cancelled, this await throws and no constancy item is sent.
            await _atMigrationBlock.Completion;
            // The item sequence is enumerated again, so it must yield the same items on
            // each pass, as a materialized list does.
            foreach (IMigrationItem item in items)
            {
                switch (item)
                {
                    case ConstancyTestMigrationItem vtItem:
                        await _ctMigrationBlock.SendAsync(vtItem, token);
                        break;
                }
            }

            _ctMigrationBlock.Complete();

            // Awaiting all four completions surfaces a fault or cancellation from any block.
            await Task.WhenAll(
                _deviceMigrationBlock.Completion,
                _hardwareSetMigrationBlock.Completion,
                _atMigrationBlock.Completion,
                _ctMigrationBlock.Completion
            );
        }

        private void Setup(CancellationToken token)
        {
            // One options instance is shared by all four blocks. Each block handles one item at a
            // time, so the four blocks can overlap but a single block never migrates two items at
            // once.
            var batchExecutionOptions = new ExecutionDataflowBlockOptions
            {
                // Potential parallel tasks. Therefor we don't nee barriers, because we are dependent on data from previous steps.
                // We have already distribute/load the data in batches and we won't change newly loaded batches before we start the actual flow task.
                EnsureOrdered = false,
                MaxDegreeOfParallelism = 1,
                CancellationToken = token
            };

            _deviceMigrationBlock = new ActionBlock<DeviceMigrationItem>(
                async item =>
                {
                    // A migrator reports failure by returning false; an exception thrown out of
                    // this lambda would instead fault the whole block and stop its remaining
                    // items.
                    bool success = await _deviceMigration.Start(item.MigrationObject, item.Logger);
                    item.SetIsSuccessful(success);
                },
                batchExecutionOptions);


            _hardwareSetMigrationBlock = new ActionBlock<HardwareSetMigrationItem>(
                async item =>
                {
                    bool success = await _hardwareSetMigration.Start(item.MigrationObject, item.Logger);
                    item.SetIsSuccessful(success);
                },
                batchExecutionOptions);

            _atMigrationBlock = new ActionBlock<AcceptanceTestMigrationItem>(
                async item =>
                {
                    bool success = await _acceptanceQualityCheckMigration.Start(item.MigrationObject, item.Logger);
                    item.SetIsSuccessful(success);
                },
                batchExecutionOptions);

            _ctMigrationBlock = new ActionBlock<ConstancyTestMigrationItem>(
                async item =>
                {
                    bool success = await _constancyQualityCheckMigration.Start(item.MigrationObject, item.Logger);
                    item.SetIsSuccessful(success);
                },
                batchExecutionOptions);
        }
    }
}
