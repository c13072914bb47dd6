using System.Threading.Tasks;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.SiteInfo
{
    /// <summary>
    /// Asks the report service for the practice address once and keeps the answer; a failed request is not
    /// kept, so the next call asks again.
    /// </summary>
    public class SiteInformationCache : ISiteInformationCache
    {
        private readonly IQualityCheckReportService _qualityCheckReportService;
        private SiteInformation _siteInformation;

        public SiteInformationCache(IQualityCheckReportService qualityCheckReportService)
        {
            _qualityCheckReportService = qualityCheckReportService;
        }

        public async Task<SiteInformation> GetAsync()
        {
            if (_siteInformation == null)
            {
                var address = await _qualityCheckReportService.GetPracticeAddressAsync();
                _siteInformation = new SiteInformation(string.Empty, address ?? string.Empty);
            }

            return _siteInformation;
        }
    }
}
