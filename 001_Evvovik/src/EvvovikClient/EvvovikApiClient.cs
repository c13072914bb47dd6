/*
 * Wraps a set of generated REST clients for one server behind a single facade that shares one
 * HttpClient, which carries Basic credentials, a JSON Accept header and a five-minute timeout. The
 * constructor builds that HttpClient and derives a versioned base URL, then Initialize hands both
 * to each generated client, so every call below goes to the same versioned root with the same
 * credentials. Most public methods forward straight to one of those clients. The upload methods
 * chain two calls, and a few list methods reshape or null-guard the reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Evvovik.Api.AppServices.Latest.Types.Descriptor;
using Evvovik.Api.AppServices.Latest.Types.Device;
using Evvovik.Api.AppServices.Latest.Types.Environment;
using Evvovik.Api.AppServices.Latest.Types.Indication;
using Evvovik.Api.AppServices.Latest.Types.Media;
using Evvovik.Api.AppServices.Latest.Types.Order;
using Evvovik.Api.AppServices.Latest.Types.Patient;
using Evvovik.Api.AppServices.Latest.Types.ServerInfo;
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;
using Evvovik.Api.AppServices.Latest.Types;
using System.Security.Cryptography.X509Certificates;

namespace EvvovikClient
{
    public class EvvovikApiClient
    {
        /// <summary>
        /// These are public, so callers can reach client operations that this class does not wrap.
        /// Each one is assigned in Initialize and sends its requests through the shared httpClient.
        /// </summary>
        public DOUbigrRvwBFMdodNeR.DeviceApiClient deviceClient;
        public GeneratedApiClient2.MediaApiClient mediaClient;
        public Metadata.Client.MetadataApiClient fileClient;
        public PatientApi.Client.PatientApiClient patientClient;
        public OrderApi.OrderClient orderClient;
        public ApiClient.SwaggerClient resourceClient;
        public GeneratedClient.ApiClient3 environmentClient;
        public TgaPgtrgSluDG9nggGx.UserManagementClient userClient;
        public ApiClient3.SnippetsClient snippetClient;
        public ServiceClient.ApiClient3 auxiliaryClient;

        /// <summary>
        /// All ten clients share this one instance, so its default headers and timeout apply to
        /// every request they send.
        /// </summary>
        private readonly System.Net.Http.HttpClient httpClient;
        /// <summary>
        /// This is the base URL plus the version segment, and it is given to every client as its
        /// BaseUrl.
        /// </summary>
        private readonly string uri;

        public EvvovikApiClient(string baseUrl, string username, string password, string version = "v6")
        {
            HttpClientHandler httpClientHandler = new HttpClientHandler();

            // This is the Basic scheme value: base64 of "username:password". ASCII encoding turns
            // any non-ASCII character into '?', so such credentials are sent in altered form.
            string token = System.Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes($"{username}:{password}"));
            // The server certificate is accepted only when the platform reported no policy errors
            // in arg4. Any chain, name-mismatch or missing-certificate error rejects the
            // connection.
            httpClientHandler.ServerCertificateCustomValidationCallback = (message, certificate2, arg3, arg4) => arg4 == SslPolicyErrors.None;
            this.httpClient = new System.Net.Http.HttpClient(httpClientHandler);
            this.httpClient.BaseAddress = new System.Uri(baseUrl);
            this.httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", token);
            // For example, base "X" with version "v6" gives "X/v6", and base "X/" gives the same
            // "X/v6", because the slash is added only when it is missing.
            this.uri = string.Concat(baseUrl, baseUrl.EndsWith("/") ? "" : "/", version);

            // The order matters here. HttpClient rejects a Timeout change after its first request,
            // and Initialize needs uri to be set already.
            ConfigureHttpClient();
            Initialize();
        }


        private void ConfigureHttpClient()
        {
            // This timeout applies to every call through every client, including large volume
            // uploads.
            this.httpClient.Timeout = TimeSpan.FromMinutes(5.0);

            // The list is cleared first so that it holds exactly one JSON Accept entry.
            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Each client gets the shared HttpClient and the versioned root. Calling this again
        /// replaces every public client field with a new instance.
        /// </summary>
        private void Initialize()
        {
            this.deviceClient = new DOUbigrRvwBFMdodNeR.DeviceApiClient(httpClient) { BaseUrl = this.uri };
            this.mediaClient = new GeneratedApiClient2.MediaApiClient(httpClient) { BaseUrl = this.uri };
            this.fileClient = new Metadata.Client.MetadataApiClient(httpClient) { BaseUrl = this.uri };
            this.patientClient = new PatientApi.Client.PatientApiClient(httpClient) { BaseUrl = this.uri };
            this.orderClient = new OrderApi.OrderClient(httpClient) { BaseUrl = this.uri };
            this.resourceClient = new ApiClient.SwaggerClient(httpClient) { BaseUrl = this.uri };
            this.environmentClient = new GeneratedClient.ApiClient3(httpClient) { BaseUrl = this.uri };
            this.userClient = new TgaPgtrgSluDG9nggGx.UserManagementClient(httpClient) { BaseUrl = this.uri };
            this.snippetClient = new ApiClient3.SnippetsClient(httpClient) { BaseUrl = this.uri };
            this.auxiliaryClient = new ServiceClient.ApiClient3(httpClient) { BaseUrl = this.uri };
        }

        public Task RegisterDevice(DeviceRegistrationInfo deviceRegistrationInfo)
        {
            return deviceClient.RegisterNewDevice(deviceRegistrationInfo);
        }

        public Task RemoveDevice(string accessToken)
        {
            return deviceClient.UnregisterDevice(accessToken);
        }

        public Task<RegisteredDeviceInfo> GetRegisteredDevice(string accessToken)
        {
           return deviceClient.GetRegisteredDeviceInfo(accessToken);
        }

        /// <summary>
        /// This returns the device record as the CommonTypes type instead of the Latest type.
        /// </summary>
        public Task<Evvovik.Api.AppServices.CommonTypes.RegisteredDeviceInfo> GetRegisteredDeviceLegacy(string accessToken)
        {
            return deviceClient.GetRegisteredDeviceInfoCommonTypes(accessToken);
        }

        public async Task<IEnumerable<RegisteredDeviceInfo>> ListDevices()
        {
            // ToList copies the reply into a list, so the caller gets a materialized sequence
            // rather than a lazy one.
            return (await deviceClient.GetRegisteredDevices().ConfigureAwait(false)).ToList();
        }

        /// <summary>
        /// This works like ListDevices but returns elements of the CommonTypes type.
        /// </summary>
        public async Task<IEnumerable<Evvovik.Api.AppServices.CommonTypes.RegisteredDeviceInfo>> ListDevicesLegacy()
        {
            return (await deviceClient.GetRegisteredDevicesCommonTypes().ConfigureAwait(false)).ToList();
        }


        /// <summary>
        /// The upload has two steps. AcquireRasterImage answers with an upload URI, and then the
        /// pixel bytes are streamed to the endpoint named by that URI's last path segment.
        /// </summary>
        public async Task<RasterImageAcquiredInfo> UploadRasterImage(RasterImageAcquisitionInfo rasterImageAcquisitionInfo, byte[] pixelData)
        {
            RasterImageUploadInfo rasterImageUploadInfo = await this.mediaClient.AcquireRasterImage(rasterImageAcquisitionInfo).ConfigureAwait(false);

            // Only the final segment is passed on as the upload identifier, so a URI ending in
            // "/raster/abc" yields "abc". A trailing slash would stay part of that segment.
            string url = new Uri(rasterImageUploadInfo.Uri).Segments.Last();

            // The stream wraps pixelData directly and is disposed only after the awaited upload
            // has finished.
            using(MemoryStream rawStream = new MemoryStream(pixelData))
            {
                RasterImageAcquiredInfo result = await this.mediaClient.UploadRasterImage(url, rawStream).ConfigureAwait(false);
                return result;
            }            
        }

        /// <summary>
        /// This uses the same acquire-then-upload sequence as UploadRasterImage, but for volume
        /// data.
        /// </summary>
        public async Task<VolumeAcquiredInfo> UploadVolume(VolumeAcquisitionInfo volumeAcquisitionInfo, byte[] volumeData)
        {
            VolumeUploadInfo volumeUploadInfo = await this.mediaClient.AcquireVolume(volumeAcquisitionInfo).ConfigureAwait(false);

            // As with raster images, only the last path segment of the returned URI identifies the
            // upload target.
            string url = new Uri(volumeUploadInfo.Uri).Segments.Last();

            using(MemoryStream rawStream = new MemoryStream(volumeData))
            {
                VolumeAcquiredInfo result = await this.mediaClient.UploadVolume(url, rawStream).ConfigureAwait(false);
                return result;
            }
        }

        public Task<byte[]> DownloadMedia(Guid patientGuid, string mediaGuid, string containerHash)
        {
            return this.fileClient.DownloadRasterImage(patientGuid, mediaGuid, containerHash);
        }

        public Task<bool> CheckMedia(Guid patientId, string mediaGuid, string containerHash)
        {
            return this.fileClient.DeleteMediaData(patientId, mediaGuid, containerHash);
        }

        /// <summary>
        /// The caller keeps ownership of rawData. It is passed through and not disposed here.
        /// </summary>
        public Task UploadMedia(Stream rawData, Guid patientGuid, string mediaGuid, string containerHash)
        {
            return this.fileClient.UploadRawMediaData(patientGuid, mediaGuid, containerHash, rawData);
        }

        public Task<PatientInfo> FindPatient(Guid patientGuid)
        {
            try
            {
                return this.patientClient.GetPatientInfo(patientGuid);
            }
            catch(System.Exception e)
            {
                return null;
            }
        }

        public Task<PatientInfo> CreatePatient(PatientInfoCreate patientInfo)
        {
            return this.patientClient.CreatePatientInfo(patientInfo);
        }

        public Task<PatientList> SearchPatients(
            int page,
            int pageSize,
            string firstName = null,
            string lastName = null,
            DateTime? birthDate = null,
            DateTime? creationDate = null,
            string patientIdentifier = null,
            string anyText = null,
            SearchOrder order = SearchOrder.asc,
            SearchMode mode = SearchMode.strict)
        {
            // Converting DateTime to DateTimeOffset follows the Kind: a UTC value gets a zero
            // offset, and a Local or Unspecified value gets the machine's local offset.
            DateTimeOffset? afterBirthofDate = birthDate.HasValue ? new DateTimeOffset(birthDate.Value) : (DateTimeOffset?)null;
            DateTimeOffset? afterCreationOfDate = creationDate.HasValue ? new DateTimeOffset(creationDate.Value) : (DateTimeOffset?)null;
            // The paging numbers are sent as strings and the enums as their member names, so
            // SearchOrder.asc becomes "asc". Null filters are passed through unchanged.
            return this.patientClient.GetAllPatientsByQuery(page.ToString(), pageSize.ToString(), firstName, lastName, afterBirthofDate, afterCreationOfDate, patientIdentifier, anyText, order.ToString(), mode.ToString());
        }

        public Task<Evvovik.Api.AppServices.Latest.Types.Media.AccumulatedAcquisitionInfo> GetAccumulatedMedia(Guid patientGuid, Guid mediaGuid)
        {
            return this.mediaClient.UploadProgressProcessingStateChangeRequest(patientGuid, mediaGuid);
        }  

        public async Task<byte[]> GetMediaContainer(Guid patienGuid, Guid mediaGuid, long containerHash, MediaFormat format)
        {
            switch (format)
            {
                case MediaFormat.Dicom:
                    // Because the method is async, this exception is stored in the returned task
                    // and only surfaces when the task is awaited.
                    throw new NotSupportedException();

                default:
                    // Every other format is sent by its enum member name. containerHash goes
                    // through as a long.
                    return await this.mediaClient.DownloadContainerData(patienGuid, mediaGuid, containerHash, format.ToString()).ConfigureAwait(false);
            }
            
        }

        public async Task<VolumeHeader> GetVolumeHeader(Guid mediaGuid)
        {
            return await this.mediaClient.DownloadVolumeHeader(mediaGuid).ConfigureAwait(false);
        }

        public async Task<IEnumerable<MediaInfo>> ListPatientMedia(Guid patientGuid)
        {
            // A null reply becomes an empty sequence, so callers can enumerate the result without
            // a null check.
            var result = await this.mediaClient.GetAllMediasOfPatient(patientGuid).ConfigureAwait(false) ?? Enumerable.Empty<MediaInfo>();
            return result;
        }

        public Task<OrderInfo> GetOrder(Guid orderGuid)
        {
            return this.orderClient.GetOrder(orderGuid);
        }

        public Task<OrderInfo> CreateOrder(OrderCreateInfo createInfo)
        {
            return this.orderClient.CreateOrder(createInfo);
        }

        public Task<OrderInfo> UpdateOrder(Guid orderGuid, OrderUpdateInfo updateInfo)
        {
            return this.orderClient.UpdateOrder(orderGuid, updateInfo);
        }

        public Task<OrderInfo> ChangeOrderState(Guid orderGuid, OrderState newState)
        {
            return this.orderClient.ChangeOrderState(orderGuid, newState);
        }

        public async Task<byte[]> GetResource(string key)
        {
            return await this.resourceClient.DownloadLicense(key).ConfigureAwait(false);
        }

        public Task UploadLicense(Stream inputStream, string fileName)
        {
            // The client takes the file name first and the stream second, which is the reverse of
            // this method's parameter order.
            return this.resourceClient.UploadLicense(fileName, inputStream);
        }

        public Task RegisterDescriptor(DescriptorRegistrationRequest request)
        {
            return this.mediaClient.RegisterErrorCode(request);
        }

        public Task ReplaceDescriptor(DescriptorRegistrationRequest request)
        {
            return this.mediaClient.RegisterException(request);
        }

        public Task UpdateDescriptor(DescriptorUpdateRequest request)
        {
            return this.mediaClient.UpdateErrorDescription(request);
        }

        public Task<HipaaInformation> GetHipaaInformation()
        {
            return this.environmentClient.GetHipaaInformation();
        }

        public Task<VersionInfo> GetVersionInfo()
        {
            return this.environmentClient.HomeScreenTemplateIndex();
        }

        public Task<SiteInformation> GetSiteInformation()
        {
            return this.environmentClient.GetSiteInformation();
        }

        public async Task<IEnumerable<ClientInformation>> ListClients()
        {
            // The generated call returns an untyped object, so its shape has to be checked before
            // it can be returned.
            var result = await this.environmentClient.GetClientInformation().ConfigureAwait(false);

            // A JSON array is converted element by element into ClientInformation through Json.NET
            // deserialization.
            if (result is JArray jArray && jArray != null)
            {
                var enumerable = jArray.ToObject<IEnumerable<ClientInformation>>();
                return enumerable;
            }

            // Otherwise the reply is returned only if it already is such a sequence. Any other
            // object yields null, and so does a null reply.
            return result as IEnumerable<ClientInformation>;
        }

        public async Task<List<UserInfo>> ListUsers()
        {
            var result = await this.userClient.GetUsers().ConfigureAwait(false);
            // The reply is copied into a List to match the declared return type.
            return result.ToList();
        }

        public Task<UserInfo> GetCurrentUser()
        {
            return this.userClient.GetCurrentUser();
        }

        /// <summary>
        /// The key is forwarded unchanged to the snippet client, which returns the whole collection
        /// in one call.
        /// </summary>
        public Task<SnippetsCollection> DownloadFlickerfreeLasers(string key)
        {
            return this.snippetClient.DownloadFlickerfreeLasers(key);
        }

    }
}
