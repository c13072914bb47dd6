/*
 * Contract for migrating the report of one quality check, given its GUID, its QualityCheckInfo and
 * a logger; completes with a bool.
 */
using System;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report
{
    internal interface IReportMigration
    {
        Task<bool> Start(Guid qualityCheckGuid, QualityCheckInfo qualityCheckInfo, IMigrationLogger logger);
    }
}
