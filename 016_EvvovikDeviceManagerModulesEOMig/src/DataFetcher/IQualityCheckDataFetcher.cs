/*
 * Loads the stored QualityCheckInfo for a quality check GUID, writing progress and failures to the
 * logger supplied with each call.
 */
using System;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher
{
    internal interface IQualityCheckDataFetcher
    {
        Task<QualityCheckInfo> GetStoredQualityCheckInfo(Guid qualityCheckGuid, IMigrationLogger logger);
    }
}
