using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Evvovik.DeviceManager.API.Internal.Sidexis
{
    /// <summary>
    /// An adapter to Sidexis.
    /// </summary>
    public interface ISidexisAdapter
    {
        /// <summary>
        /// True if a local SIDEXIS installation was detected.
        /// </summary>
        bool HasDetectedLocalSidexis { get; }

        /// <summary>
        /// Get the SIDEXIS client's language as set in SIDEXIS user options.
        /// </summary>
        /// <returns>The language. Null if an error occured.</returns>
        CultureInfo GetSidexisClientCulture();

        /// <summary>
        /// Retrieves the SIDEXIS client's configured SIDEXIS server path.
        /// </summary>
        /// <returns>The path. Null if an error occured.</returns>
        Uri GetSidexisClientConfiguredServerPath();

        /// <summary>
        /// Retrieves the SIDEXIS client's version.
        /// </summary>
        /// <returns>The version. Null if an error occured.</returns>
        Version GetSidexisLocalVersion();

        /// <summary>
        /// Retrieves the SIDEXIS server's version.
        /// </summary>
        /// <param name="sidexisServerIp">The ip of the SIDEXIS server to connect to</param>
        /// <param name="port">Sidexis-port for secured app-service</param>
        /// <returns>The version. Null if an error occured.</returns>
        Task<Version> GetSidexisServerVersion(string sidexisServerIp, int port);
    }

    /// <summary>
    /// Keys for options read from the SIDEXIS option store. UserLanguage backs the client culture,
    /// SidexisSecuredAppServiceRootUrl the configured server path, and SidexisInfo the version
    /// data.
    /// </summary>
    public enum OptManOptions
    {
        /// <summary>
        /// Language chosen in the SIDEXIS user options.
        /// </summary>
        UserLanguage,
        /// <summary>
        /// Root address of the secured app service that the server version request connects to.
        /// </summary>
        SidexisSecuredAppServiceRootUrl,
        /// <summary>
        /// General SIDEXIS installation information.
        /// </summary>
        SidexisInfo
    }
}
