using System;
using System.Globalization;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Evvovik.Api.AppServices.Latest.Types.ServerInfo;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.Internal.Sidexis;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Newtonsoft.Json;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.Sidexis
{
    /// <summary>
    /// Reads the local SIDEXIS options through the COM options manager and asks a SIDEXIS server for its
    /// version. Every method gives null when the answer cannot be had.
    /// </summary>
    public class SidexisAdapter : ISidexisAdapter
    {
        /// <summary>
        /// Where the server answers with its VersionInfo (Major, Minor, Build) as JSON.
        /// </summary>
        public const string ServerVersionPath = "v6/environment/version";

        private const string DefaultHost = "localhost";
        private const int DefaultPort = 8080;

        private static readonly HttpClient HttpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private readonly ILogger _log;

        public SidexisAdapter(ILoggerFactory loggerFactory)
        {
            _log = loggerFactory.GetLogger(GetType());
        }

        public bool HasDetectedLocalSidexis => OptManFactory.GetOptMan() != null;

        /// <summary>
        /// The option holds a numeric culture ID; DeviceManagerLocalization reads and converts it.
        /// </summary>
        public CultureInfo GetSidexisClientCulture()
        {
            try
            {
                return DeviceManagerLocalization.GetSidexisClientCulture();
            }
            catch (Exception ex)
            {
                _log.Warn("Could not read the SIDEXIS user language", ex);
                return null;
            }
        }

        public Uri GetSidexisClientConfiguredServerPath()
        {
            return Uri.TryCreate(GetOption(OptManOptions.SidexisSecuredAppServiceRootUrl), UriKind.Absolute, out var uri) ? uri : null;
        }

        /// <summary>
        /// The first version number (two to four parts) in the installation information.
        /// </summary>
        public Version GetSidexisLocalVersion()
        {
            var info = GetOption(OptManOptions.SidexisInfo);
            var match = info == null ? Match.Empty : Regex.Match(info, @"\d+(\.\d+){1,3}");
            return match.Success ? new Version(match.Value) : null;
        }

        /// <summary>
        /// An empty host means localhost and port 0 means 8080, as SidexisSettings describes.
        /// </summary>
        public async Task<Version> GetSidexisServerVersion(string sidexisServerIp, int port)
        {
            var host = string.IsNullOrEmpty(sidexisServerIp) ? DefaultHost : sidexisServerIp;
            var uri = new UriBuilder(Uri.UriSchemeHttp, host, port == 0 ? DefaultPort : port, ServerVersionPath).Uri;
            try
            {
                var json = await HttpClient.GetStringAsync(uri).ConfigureAwait(false);
                var versionInfo = JsonConvert.DeserializeObject<VersionInfo>(json);
                return versionInfo == null ? null : new Version(versionInfo.Major, versionInfo.Minor, versionInfo.Build);
            }
            catch (Exception ex)
            {
                _log.Warn($"Could not get the SIDEXIS server version from {uri}", ex);
                return null;
            }
        }

        private string GetOption(OptManOptions option)
        {
            var optionsManager = OptManFactory.GetOptMan();
            if (optionsManager == null)
            {
                return null;
            }

            try
            {
                return optionsManager.GetOption(option.ToString(), string.Empty);
            }
            catch (Exception ex)
            {
                _log.Warn($"Could not read SIDEXIS option {option}", ex);
                return null;
            }
        }
    }
}
