using System.Net.Http;

namespace Evvovik.Acquisition.SidexisDriver
{
    /// <summary>
    /// Plain HTTP client for the local system service (http://localhost:23999/api/v0/Services/sidexis/...).
    /// </summary>
    internal class SidexisSystemDebugHttpClient : HttpClient
    {
    }
}
