using System;
using System.IO;
using Evvovik.Acquisition.SidexisDriver.Common;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Evvovik.Acquisition.SidexisDriver.Configuration;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Collections.Generic;
using Evvovik.Api.AppServices.Latest.Types.Environment;
using Evvovik.Api.AppServices.Latest.Types.Indication;
using Evvovik.Api.AppServices.Latest.Types.Patient;
using Evvovik.Api.AppServices.Latest.Types.Order;
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;


namespace Evvovik.Acquisition.SidexisDriver
{
    /// <summary>
    /// Handles all offers for webservices from an sidexis software.
    /// </summary>
    public class SidexisServerClient : ISidexisServerClient
    {
        /// <summary>
        /// All service clients are readonly and set only in the constructor, so one instance keeps
        /// the same clients for its whole lifetime.
        /// </summary>
        private readonly Metadata.Client.MetadataApiClient _metadata;
        private readonly GeneratedClient.ApiClient3 _environment;
        private readonly ApiClient.SwaggerClient _settings;

        /// <summary>
        /// Get information about an order with a specific id.
        /// </summary>
        /// <param name="orderId">Id of the order for which to retrieve the information</param>
        /// <returns>Information about the requested order.</returns>
        /// <exception cref="HttpRequestException">The requested patient could not being fetched.</exception>
        public virtual Task<OrderInfo> GetOrderAsync(Guid orderId) => _order.GetAsync(orderId);
        private readonly OrderApi.OrderClient _order;
        private readonly PatientApi.Client.PatientApiClient _patient;
        private readonly ApiClient3.SnippetsClient _indication;
        private readonly UsersApi.UserManagementClient _users;

        /// <summary>
        /// Create a new order.
        /// </summary>
        /// <param name="patientId">Id of the patient for which to create the order</param>
        /// <param name="descriptorLogicalName">Logical name of the descriptor.</param>
        /// <returns>The newly created order.</returns>
        /// <exception cref="HttpRequestException">Order could not being created.</exception>
        protected async Task<OrderInfo> CreateOrderAsync(Guid patientId, string descriptorLogicalName)
        {
            // Only the descriptor logical name and the patient id are sent. Any other order fields
            // are left for the server to fill in.
            var orderInfoCreate = new OrderCreateInfo
            {
                DescriptorLogicalName = descriptorLogicalName,
                PatientId = patientId,
            };

            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. Callers that block on the task from a UI thread therefore do not deadlock
            // on this await.
            var corderInfo = await _order.CreateAsync(orderInfoCreate).ConfigureAwait(false);
            return corderInfo;
        }

        /// <summary>
        /// Set the order state.
        /// </summary>
        /// <param name="orderId">Id of the order to use.</param>
        /// <param name="state">The new state of the state.</param>
        /// <returns>Information about the updated state.</returns>
        /// <exception cref="HttpRequestException">Order state could not being updated.</exception>
        public Task<OrderInfo> SetOrderStateAsync(Guid orderId, OrderState state) => _order.SetStateAsync(orderId, state);

        /// <summary>
        /// Get information about a patient with a specific id.
        /// </summary>
        /// <param name="patientGuid">Id of the patient for which to retrieve the information</param>
        /// <returns>Information about the requested patient.</returns>
        /// <exception cref="HttpRequestException">The requested patient could not being fetched.</exception>
        public async Task<PatientInfo> GetPatientAsync(Guid patientGuid)
        {
            // Only a not-found answer is turned into null. Any other failed request is passed on
            // to the caller.
            try
            {
                return await _patient.GetAsync(patientGuid).ConfigureAwait(false);
            }
            catch (global::Api.Errors.ApiException e) when (e.GetStatusCode() == 404)
            {
                return null;
            }
        }

        /// <summary>
        /// Create a new patient
        /// </summary>
        /// <param name="patientInfoCreate">The patientdata which should be created</param>
        /// <returns>The newly created patient.</returns>
        protected Task<PatientInfo> CreatePatientAsync(PatientInfoCreate patientInfoCreate) => _patient.CreateAsync(patientInfoCreate);

        /// <summary>
        /// Search patients using the specified parameters.
        /// </summary>
        /// <param name="pageSize">Number of elements on a page.</param>
        /// <param name="pageIndex">Index to use to show a specific page</param>
        /// <param name="firstName">Find pateints which have a similar firstname. (optional)</param>
        /// <param name="lastName">Find patients which have a similar lastname. (optional)</param>
        /// <param name="dateOfBirth">Find patients with this dateofbirth.</param>
        /// <param name="dateOfLastMedia">Find patients with this DateOfLastMedia.</param>
        /// <param name="cardId">Find patients with this CardId.</param>
        /// <param name="orderBy">Give the properity name the results schould be ordered.</param>
        /// <param name="orderDirection">The order direction, either ascending (asc) or descending (desc).</param>
        /// <param name="searchMode"> strict means that the passed search criteria need to match completely, approximate means that the passed search criteria might match partially</param>
        /// <returns></returns>
        /// <exception cref="HttpRequestException">The request failed.</exception>
        public Task<PatientList> SearchPatientAsync(int pageSize, int pageIndex, string firstName = null, string lastName = null, DateTime? dateOfBirth = null, DateTime? dateOfLastMedia = null, string cardId = null, string orderBy = null, SearchOrder orderDirection = SearchOrder.asc, SearchMode searchMode = SearchMode.strict)
        {
            // Paging values go over as strings and both enums as their member names, so the server
            // sees "asc"/"desc" and "strict"/"approximate" as written in the enum declarations.
            // Each DateTime becomes a DateTimeOffset through the implicit conversion, which takes
            // its offset from DateTime.Kind: a UTC value gets offset zero, while a Local or
            // Unspecified value gets the machine's local offset. A null date stays null, so that
            // filter is left out.
            return _patient.SearchAsync(pageSize.ToString(), pageIndex.ToString(), firstName, lastName, dateOfBirth == null ? null : (DateTimeOffset?)dateOfBirth.Value, dateOfLastMedia == null ? null : (DateTimeOffset?)dateOfLastMedia.Value, cardId, orderBy, orderDirection.ToString(), searchMode.ToString());
        }

        /// <summary>
        /// Get metadata from a media.
        /// </summary>
        /// <param name="anchorGuid">Id of the anchor for which the metadata should be loaded.</param>
        /// <param name="metadataNamespace">The namespace of the metadata.</param>
        /// <param name="metadataPath">The path of the metadata you want to get</param>
        /// <typeparam name="T">The type to deserialize the payload to.</typeparam>
        /// <returns></returns>
        /// <exception cref="HttpRequestException">The request failed.</exception>
        public async Task<T> GetMetadataAsync<T>(Guid anchorGuid, string metadataNamespace, string metadataPath)
        {
            var result = await _metadata.GetAsync(anchorGuid, metadataNamespace, metadataPath).ConfigureAwait(false);
            // An empty response body is read as "no entry" and returns default(T), which is null
            // for reference types and zero or false for value types. Deserialization is never
            // attempted on zero bytes.
            if (result.Length == 0)
                return default;
            // The stream wraps the response array without copying it and is disposed once
            // deserialization returns.
            using (var stream = new MemoryStream(result))
                return stream.FromStreamOrDefault<T>();
        }

        /// <summary>
        /// Get information about the environment.
        /// </summary>
        /// <remarks>HIPAA information is only available on HIPAA environments. HIPAA enabled: True, false.</remarks>
        /// <returns>HIPAA, False (or Info if available).</returns>
        /// <exception cref="HttpRequestException">The request failed.</exception>
        public Task<HipaaInformation> GetHipaaInfoAsync() => _environment.GetHipaaInfoAsync();

        /// <summary>
        /// Get information about the site of the environment.
        /// </summary>
        /// <returns>Site information, such as Location etc.</returns>
        /// <exception cref="HttpRequestException">The request failed.</exception>
        public Task<SiteInformation> GetSiteInfoAsync() => _environment.GetSiteInfoAsync();

        private static bool IsJsonResult(byte[] result)
        {
            // Only the first byte of the payload is looked at, and it is compared as a character.
            // An empty array yields 0 and so false. Leading whitespace or a byte order mark before
            // the bracket also gives false.
            var c = result.Take(8).FirstOrDefault();
            if (c == '{')
            {
                return true;
            }

            if (c == '[')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get an standard settings entry.
        /// </summary>
        /// <param name="key">The key to retrieve the information for.</param>
        /// <typeparam name="T">The type of the expected response.</typeparam>
        /// <returns>The requested data, or null, if the requested data is not available.</returns>
        /// <exception cref="HttpRequestException">The request failed.</exception>
        public async Task<T> GetSettingsAsync<T>(string key)
        {
            var result = await _settings.GetAsync(key).ConfigureAwait(false);
            // Same rule as for metadata: an empty body returns default(T) without trying to
            // deserialize. Callers asking for a value type cannot tell a missing key from a stored
            // zero.
            if (result.Length == 0)
                return default;
            using (var stream = new MemoryStream(result))
                return stream.FromStreamOrDefault<T>();
        }

        /// <summary>
        /// Get a list of all available indication snippets.
        /// </summary>
        /// <param name="resourceCulture">An optonal resource culture which might be used to filter results.</param>
        /// <returns>A collection of all available indication.</returns>
        public Task<SnippetsCollection> GetIndicationsAsync(string resourceCulture) => _indication.GetIndicationsAsync(resourceCulture);

        /// <summary>
        /// Get information about all users.
        /// </summary>
        /// <returns>List of all users.</returns>
        /// <exception cref="HttpRequestException">The request failed.</exception>
        public async Task<List<UserInfo>> GetUsersAsync()
        {
            var users = await _users.GetAsync().ConfigureAwait(false);
            // The server's collection is copied into a new List, so the caller gets a list it can
            // modify without touching the client's result.
            return users.ToList();
        }

        /// <summary>
        /// Get information about the default dentist.
        /// </summary>
        /// <returns>Information about the default dentist.</returns>
        /// <exception cref="HttpRequestException">The request failed.</exception>
        public Task<UserInfo> GetDefaultDentistAsync() => _users.GetDefaultDentistAsync();

        private static SidexisServerClient s_instance;

        /// <summary>
        /// Create a new sidexis server client.
        /// </summary>
        /// <param name="sidexisServerWrapper">The client wrapper.</param>
        public SidexisServerClient(ISidexisServerWrapper sidexisServerWrapper)
        {
            // Each service client is read from the wrapper once, here. Later changes to the
            // wrapper's properties are not seen by this instance. A null wrapper throws
            // NullReferenceException on this first access.
            _metadata = sidexisServerWrapper.Metadata;
            _environment = sidexisServerWrapper.Environment;
            _settings = sidexisServerWrapper.Settings;
            _order = sidexisServerWrapper.Order;
            _patient = sidexisServerWrapper.Patient;
            _indication = sidexisServerWrapper.Indication;
            _users = sidexisServerWrapper.Users;
        }
    }
}
