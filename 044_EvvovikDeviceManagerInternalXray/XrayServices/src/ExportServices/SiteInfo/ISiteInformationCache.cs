using System.Threading.Tasks;
using Evvovik.DeviceManager.API.Internal.Xray;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.SiteInfo
{
    /// <summary>
    /// The site the reports are printed and exported for.
    /// </summary>
    public interface ISiteInformationCache
    {
        Task<SiteInformation> GetAsync();
    }
}
