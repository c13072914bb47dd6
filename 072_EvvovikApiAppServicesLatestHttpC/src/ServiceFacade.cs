using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using VelnoLin.Fundamentals.Security.NodeAuthenticationClient;
using Evvovik.Api.AppServices.Latest.HttpClient.Api;
using Evvovik.Api.AppServices.Latest.Types.Descriptor;
using Evvovik.Api.AppServices.Latest.Types.Device;
using Evvovik.Api.AppServices.Latest.Types.Environment;
using Evvovik.Api.AppServices.Latest.Types.Indication;
using Evvovik.Api.AppServices.Latest.Types.Media;
using Evvovik.Api.AppServices.Latest.Types.Order;
using Evvovik.Api.AppServices.Latest.Types.Patient;
using Evvovik.Api.AppServices.Latest.Types.ServerInfo;
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.Latest.HttpClient
{
    public class ServiceFacade
    {
        public V6DeviceRegistrationClient devReg;
        public V6MediaSerClient media;
        public V6MetadataSerClient metadata;
        public V6PatientSerClient patient;
        public V6OrderSerClient order;
        public V6SettingsSerClient settings;
        public V6EnvironmentClient environment;
        public V6UsersAndRolesClient users;
        public V6IndicationClient indication;
        public V6AuthenticationClient authentication;

        private readonly System.Net.Http.HttpClient _httpClient;
        private readonly string _baseUrl;

        public ServiceFacade(
            string baseAddress,
            X509Certificate2 clientCertificate,
            byte[] identityToken,
            X509Certificate2Collection trustedCertificates,
            string instanceId,
            string apiVersion = "v6",
            string serverInstanceId = null)
        {
            _httpClient = new NodeAuthenticationHttpClient(new NodeAuthenticationOptions(
                instanceId,
                serverInstanceId,
                clientCertificate,
                trustedCertificates,
                identityToken,
                new Uri(baseAddress + "/v6/authentication")))
            {
                BaseAddress = new Uri(baseAddress)
            };

            _baseUrl = baseAddress + "/" + apiVersion;

            InitApis();
            ConfigureClient();

            ((NodeAuthenticationHttpClient)_httpClient).InitializeAsync(CancellationToken.None);
        }

        public ServiceFacade(
            string baseAddress,
            string user,
            string password,
            string apiVersion = "v6")
        {
            _baseUrl = baseAddress + "/" + apiVersion;

            var handler = new HttpClientHandler();

            _httpClient = new System.Net.Http.HttpClient(handler) { BaseAddress = new Uri(baseAddress)};

            var byteArray = System.Text.Encoding.UTF8.GetBytes(user + ":" + password);
            _httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));

            InitApis();
            ConfigureClient();
        }

        private void ConfigureClient()
        {
            _httpClient.Timeout = TimeSpan.FromMilliseconds(300000); //5 minutes timeout

            _httpClient.DefaultRequestHeaders.Accept.Clear();
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        private void InitApis()
        {
            devReg = new V6DeviceRegistrationClient(_httpClient) { BaseUrl = _baseUrl };
            media = new V6MediaSerClient(_httpClient)
                { BaseUrl = _baseUrl };
            metadata = new V6MetadataSerClient(_httpClient)
                { BaseUrl = _baseUrl };
            patient = new V6PatientSerClient(_httpClient)
                { BaseUrl = _baseUrl };
            order = new V6OrderSerClient(_httpClient) { BaseUrl = _baseUrl };
            settings = new V6SettingsSerClient(_httpClient)
                { BaseUrl = _baseUrl };
            environment = new V6EnvironmentClient(_httpClient)
                { BaseUrl = _baseUrl };
            users = new V6UsersAndRolesClient(_httpClient)
                { BaseUrl = _baseUrl };
            indication = new V6IndicationClient(_httpClient)
                { BaseUrl = _baseUrl };
            authentication = new V6AuthenticationClient(_httpClient)
                { BaseUrl = _baseUrl };
        }

        public void RegisterInitializedCallback(NodeAuthenticationHttpClient.OnInitializedEventHandler callback)
        {
            (_httpClient as NodeAuthenticationHttpClient)?.OnInitializedCallback(callback);
        }

        public Task RegisterOrUpdateDeviceAsync(DeviceRegistrationInfo deviceRegistrationInfo)
        {
            return devReg.RegisterOrUpdateAsync(deviceRegistrationInfo);
        }

        public Task UnregisterDeviceAsync(string deviceUid)
        {
            return devReg.UnregisterAsync(deviceUid);
        }

        public Task<RegisteredDeviceInfo> GetDeviceByUidAsync(string deviceUid)
        {
            return devReg.GetDeviceByUidAsync(deviceUid);
        }

        public Task<CommonTypes.RegisteredDeviceInfo> GetOverallDeviceByUid(string deviceUid)
        {
            return devReg.GetDeviceByUidOverallAsync(deviceUid);
        }

        public async Task<IEnumerable<RegisteredDeviceInfo>> GetDevicesAsync()
        {
            var result = await devReg.GetAsync().ConfigureAwait(false);
            return result.ToList();
        }

        public async Task<IEnumerable<CommonTypes.RegisteredDeviceInfo>> GetDevicesOverallAsync()
        {
            var result = await devReg.GetDevicesOverallAsync().ConfigureAwait(false);
            return result.ToList();
        }

        public async Task<RasterImageAcquiredInfo> AcquireAsync(RasterImageAcquisitionInfo rasterImageAcquisitionInfo,
                                                                byte[] pixelData)
        {
            var info = await media.CreateRasterImageAsync(rasterImageAcquisitionInfo).ConfigureAwait(false);
            var uploadUrl = info.UploadUrl;
            var uri = new Uri(uploadUrl);
            var path = uri.Segments.Last();

            using (var ms = new MemoryStream(pixelData))
            {
                return await media.UploadRasterImageAsync(path, ms).ConfigureAwait(false);
            }
        }

        public async Task<VolumeAcquiredInfo> AcquireAsync(VolumeAcquisitionInfo volumeAcquisitionInfo,
                                                           byte[] volumeData)
        {
            var info = await media.CreateVolumeAsync(volumeAcquisitionInfo).ConfigureAwait(false);
            var uploadUrl = info.UploadUrl;
            var uri = new Uri(uploadUrl);
            var path = uri.Segments.Last();

            using (var ms = new MemoryStream(volumeData))
            {
                return await media.UploadVolumeAsync(path, ms).ConfigureAwait(false);
            }
        }

        #region DataStorage

        public Task<byte[]> TryLoadMetadataAsync(Guid anchorGuid, string metadataNamespace, string metadataPath)
        {
            return metadata.TryLoadMetadataAsync(anchorGuid, metadataNamespace, metadataPath);
        }

        public Task<bool> HasMetadataAsync(Guid anchorGuid, string metadataNamespace, string metadataPath)
        {
            return metadata.HasMetadataAsync(anchorGuid, metadataNamespace, metadataPath);
        }

        public Task StoreMetadataAsync(Stream metadataStream,
                                       Guid anchorGuid,
                                       string metadataNamespace,
                                       string metadataPath)
        {
            return metadata.SaveMetadataAsync(anchorGuid, metadataNamespace, metadataPath, metadataStream);
        }

        #endregion

        #region PatientSer

        public Task<PatientInfo> TryGetPatientAsync(Guid patientGuid)
        {
            return patient.GetPatientAsync(patientGuid);
        }

        public Task<PatientInfo> CreatePatientAsync(PatientInfoCreate patientInfoCreate)
        {
            return patient.CreatePatientAsync(patientInfoCreate);
        }

        public Task<PatientList> SearchPatientAsync(int pageSize,
                                                    int pageIndex,
                                                    string firstName = null,
                                                    string lastName = null,
                                                    DateTime? dateOfBirth = null,
                                                    DateTime? dateOfLastMedia = null,
                                                    string cardId = null,
                                                    string orderBy = null,
                                                    SearchOrder orderDirection =
                                                        SearchOrder.Present,
                                                    SearchMode searchMode =
                                                        SearchMode.Fuzzy)
        {
            return patient.PatientListAsync(pageSize.ToString(),
                                            pageIndex.ToString(),
                                            firstName,
                                            lastName,
                                            dateOfBirth,
                                            dateOfLastMedia,
                                            cardId,
                                            orderBy,
                                            orderDirection.ToString(),
                                            searchMode.ToString());
        }

        #endregion

        #region MediaSer

        public Task<AccumulatedAcquisitionInfo> GetAcquisitionInfoForAsync(Guid patientGuid, Guid mediaGuid)
        {
            return media.GetAcquisitionInfoAsync(patientGuid, mediaGuid);
        }

        public async Task<byte[]> GetMediaOfPatientAsync(Guid patienGuid,
                                                         Guid mediaGuid,
                                                         long containerHash,
                                                         MediaFormat format)
        {
            if (format == MediaFormat.Pix) throw new NotImplementedException();
            return await media.GetMediaOfPatientAsync(patienGuid, mediaGuid, containerHash, format.ToString()).ConfigureAwait(false);
        }

        public async Task<VolumeHeader> GetVolumeHeaderAsync(Guid mediaGuid)
        {
            return await media.GetMediaHeaderAsync(mediaGuid).ConfigureAwait(false);
        }

        public async Task<IEnumerable<MediaInfo>> MediaListAsync(Guid patientGuid)
        {
            var result = await media.MediaListAsync(patientGuid).ConfigureAwait(false);
            return result ?? Enumerable.Empty<MediaInfo>();
        }

        #endregion

        #region OrderSer

        public Task<OrderInfo> GetOrderAsync(Guid orderId)
        {
            return order.GetOrderAsync(orderId);
        }

        public Task<OrderInfo> CreateOrderAsync(OrderCreateInfo orderCreateInfo)
        {
            return order.CreateOrderAsync(orderCreateInfo);
        }

        public Task<OrderInfo> UpdateOrderAsync(Guid orderId, OrderUpdateInfo orderUpdateInfo)
        {
            return order.UpdateOrderAsync(orderId, orderUpdateInfo);
        }

        public Task<OrderInfo> SetOrderStateAsync(Guid orderId, OrderState state)
        {
            return order.SetOrderStateAsync(orderId, state);
        }

        #endregion

        #region Settings

        public async Task<byte[]> TryLoadSettingsAsync(string key)
        {
            return await settings.TryLoadSettingsAsync(key).ConfigureAwait(false);
        }

        public Task SaveSettings(Stream metadataStream, string key)
        {
            return settings.SaveSettingsAsync(key, metadataStream);
        }

        #endregion

        #region Descriptors

        public Task RegisterRasterImageDescriptorAsync(
            DescriptorRegistrationRequest descriptorRegistrationRequest)
        {
            return media.RegisterRasterImageMediaDescriptorAsync(descriptorRegistrationRequest);
        }

        public Task RegisterVolumeImageDescriptorAsync(
            DescriptorRegistrationRequest descriptorRegistrationRequest)
        {
            return media.RegisterVolumeMediaDescriptorAsync(descriptorRegistrationRequest);
        }

        public Task UpdateVolumeImageDescriptorAsync(DescriptorUpdateRequest descriptorUpdateRequest)
        {
            return media.UpdateMediaDescriptorAsync(descriptorUpdateRequest);
        }

        #endregion

        #region Environment

        public Task<HipaaInformation> GetHipaaInfoAsync()
        {
            return environment.GetHipaaConfigurationAsync();
        }

        public Task<VersionInfo> GetServerVersionAsync()
        {
            return environment.GetServerVersionAsync();
        }

        public Task<SiteInformation> GetSiteInfoAsync()
        {
            return environment.GetSiteInformationAsync();
        }

        public async Task<IEnumerable<ClientInformation>> GetStationsAsync()
        {
            var result = await environment.GetRegisteredClientsAsync().ConfigureAwait(false);
            if (result is Newtonsoft.Json.Linq.JArray jarray)
            {
                return jarray.ToObject<IEnumerable<Types.Environment.ClientInformation>>();
            }

            return result as IEnumerable<ClientInformation>;
        }

        #endregion

        #region UsersAndRoles

        public async Task<List<UserInfo>> GetUsersAsync()
        {
            var result = await users.GetAsync().ConfigureAwait(false);
            return result.ToList();
        }

        public Task<UserInfo> GetDefaultDentistAsync()
        {
            return users.GetDefaultDentistAsync();
        }

        #endregion

        #region Indication

        public Task<SnippetsCollection> GetIndicationsAsync(string resourceCulture)
        {
            return indication.GetAsync(resourceCulture);
        }

        #endregion
    }
}
