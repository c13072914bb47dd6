using System.Threading.Tasks;
using Evvovik.DeviceManager.API.Internal.Xray;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices
{
    /// <summary>
    /// Loads the report and exposures of one quality check.
    /// </summary>
    public interface IQualityCheckDataLoader
    {
        Task<QualityCheckData> Load(QualityCheckExportModel qualityCheckExportModel);
    }
}
