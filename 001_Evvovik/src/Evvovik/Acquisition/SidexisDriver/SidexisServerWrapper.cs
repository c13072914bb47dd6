/*
 * Connects the acquisition driver to the remote acquisition service through one API client, which
 * is built in the constructor with either client-credential or certificate-based authentication.
 * Order creation first resolves the patient on the server, by PatientId or else by name, and
 * creates one only when none is found. Device registration sends the device's supported take types
 * and then attaches the local client certificate thumbprint to the device. Image, volume,
 * metadata, station and configuration calls are passed straight to the same client.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using NodeCertificates;
using Evvovik.Acquisition.AcquisitionServer.Core;
using Evvovik.Acquisition.Common.Configuration;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Options.Application;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.Localization;
using Evvovik.Acquisition.SidexisDriver.Configuration;
using Evvovik.Acquisition.Web.Core.Common.NodeAuthentication;
using Evvovik.Api.AppServices.CommonTypes;
using Evvovik.Api.AppServices.CommonTypes.Context;
using Evvovik.Api.AppServices.Latest.Types.Device;
using Evvovik.Api.AppServices.Latest.Types.Laterality;
using Evvovik.Api.AppServices.Latest.Types.Media;
using Evvovik.Api.AppServices.Latest.Types.Operator;
using Evvovik.Api.AppServices.Latest.Types.Order;
using Evvovik.Api.AppServices.Latest.Types.Patient;

namespace Evvovik.Acquisition.SidexisDriver
{
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        private readonly IConfiguration _configuration;
        private readonly IHostEnvironment _environment;
        private readonly CommonAppSettings _commonAppSettings;
        private readonly SidexisOptions _sidexisOptions;
        private readonly ILogger _logger;

        /// <summary>
        /// Assignment order matters: _logger and _sidexisOptions must be set before the certificate
        /// provider is built and InitializeCommunicationServices runs, because both read them.
        /// </summary>
        public SidexisServerWrapper(IOptions<SidexisOptions> sidexisOptions,
                                    IOptions<NodeAuthenticationOptions> nodeAuthenticationOptions,
                                    IOptions<CommonAppSettings> commonAppSettings,
                                    IConfiguration configuration,
                                    IHostEnvironment environment)
        {
            _logger = LoggerFactory.GetLogger(typeof(SidexisServerWrapper).FullName);
            _configuration = configuration;
            _environment = environment;
            _commonAppSettings = commonAppSettings.Value;
            _sidexisOptions = sidexisOptions.Value;
            var sidexisAuthenticationProvider = new NodeCertificateProvider(nodeAuthenticationOptions, _logger);
            InitializeCommunicationServices(sidexisAuthenticationProvider);
        }

        /// <summary>
        /// Builds ServiceFacade with exactly one of two client constructors. With
        /// UseClientCredentials set, the provider's certificates are not used. Otherwise the client
        /// gets the client, root and intermediate certificates plus the discovery name.
        /// </summary>
        private void InitializeCommunicationServices(NodeCertificateProvider sidexisAuthenticationProvider)
        {
            const string CrlAddressKey = "CrlAddress";
            const string OcspAddressKey = "OcspAddress";

            if (_sidexisOptions.UseClientCredentials)
            {
                // Both lookups return null for a missing key, so only an absent setting falls back
                // to the relative defaults "/crl" and "/ocsp".
                var crlAddress = _configuration.GetValue<string>(CrlAddressKey) ?? "/crl";
                var ocspAddress = _configuration[OcspAddressKey] ?? "/ocsp";

                ServiceFacade = new EvvovikClient.EvvovikApiClient(_sidexisOptions.AcquisitionServiceEndPoint,
                    crlAddress,
                    ocspAddress,
                    _sidexisOptions.RsaKeySize);
                // Returning here stops the certificate-based client below from replacing the one
                // just built.
                return;
            }

            // When IgnoreOcspPublicKey is true, null goes to the client in place of the configured
            // key string.
            var ocspPublicKeyString = _sidexisOptions.IgnoreOcspPublicKey ? null : _sidexisOptions.OcspPublicKeyString;

            ServiceFacade = new EvvovikClient.EvvovikApiClient(_sidexisOptions.AcquisitionServiceEndPoint,
                sidexisAuthenticationProvider.ClientCertificate,
                sidexisAuthenticationProvider.RootCertificate,
                sidexisAuthenticationProvider.IntermediateCertificates,
                _sidexisOptions.AcquisitionServiceDiscoveryName,
                _sidexisOptions.RsaKeySize,
                ocspPublicKeyString);
        }

        /// <summary>
        /// The public operations below reach the server through this client. Because the setter is
        /// public, a replacement assigned later is used by every later call.
        /// </summary>
        public EvvovikClient.EvvovikApiClient ServiceFacade { get; set; }

        /// <summary>
        /// The patient is resolved before the order is created, so the order is linked to an
        /// existing server-side patient whenever the lookup finds one.
        /// </summary>
        public async Task<OrderInfo> CreateOrderModel(Evvovik.Acquisition.Common.Defines.Patient patient, string logicalName)
        {
            var patientInfo = await FindOrCreatePatient(patient);

            return await ServiceFacade.CreateOrderModel(patientInfo);
        }

        private async Task<PatientInfo> FindOrCreatePatient(Evvovik.Acquisition.Common.Defines.Patient patient)
        {
            var existingPatient = await TryFindExistingPatient(patient);

            // A null result from the lookup means no match and is the only case that leads to
            // creating a patient.
            if (existingPatient != null)
            {
                _logger.Debug($"Found existing patient {existingPatient.FirstName} {existingPatient.LastName} with hash {existingPatient.ServerSidePatientHash}");
                return existingPatient;
            }

            _logger.Debug($"Creating new patient {patient.FirstName} {patient.LastName} with PatientId {patient.PatientId}");
            // Reached only after the lookup returned null, so this path creates a new patient on
            // the server.
            return await ServiceFacade.CreatePatientModel(patient);
        }

        /// <summary>
        /// The search by PatientId runs first. The search by name runs only when the patient has
        /// no PatientId, so a name match never wins over a differing id.
        /// </summary>
        private async Task<PatientInfo> TryFindExistingPatient(Evvovik.Acquisition.Common.Defines.Patient patient)
        {
            if (!string.IsNullOrEmpty(patient.PatientId))
            {
                return await ServiceFacade.TryFindPatientByPatientId(patient);
            }
            return await ServiceFacade.TryFindPatientByName(patient);
        }

        public async Task UpdateOrderModel(Guid orderId, AcquisitionOrderParams orderParams, DeviceProgram deviceProgram)
        {
            await ServiceFacade.UpdateOrderModel(orderId, orderParams, deviceProgram);
        }

        public async Task SetOrderState(Guid guid, OrderState orderState)
        {
            await ServiceFacade.SetOrderState(guid, orderState);
        }

        /// <summary>
        /// Only the "TCPIP" connection type is handled. For any other value the switch matches
        /// nothing, nothing is registered, and the task completes without error.
        /// </summary>
        public async Task AddDevice(Evvovik.Acquisition.Common.Defines.Device device)
        {
            const string TcpIp = "TCPIP";

            switch (device.ConnectionType)
            {
                case TcpIp:
                    await AddNetworkDevice(device);
                    return;
            }
        }

        /// <summary>
        /// Registration must finish before the fingerprint is sent, since the fingerprint is
        /// attached by DeviceId to the device just registered. The cast throws InvalidCastException
        /// if the driver is not a Shared.NetworkDevice.
        /// </summary>
        private async Task AddNetworkDevice(Evvovik.Acquisition.Common.Defines.Device device)
        {
            var classicTakeTypes = GetClassicTakeTypesFromDevice(device);
            var adapter = ((Shared.NetworkDevice)device.GetDriver()).ModalityAdapter;
            var deviceInfo = RegisteredDeviceInfo.Create(device, classicTakeTypes, adapter, Language.Default.Id);
            await ServiceFacade.RegisterDevice(deviceInfo);
            await UpdateDeviceFingerprint(device.DeviceId);
        }
        
        /// <summary>
        /// Each examination type with a sensor other than SensorType.None adds one take type,
        /// always in the order panorama, ceph, volume. For example, a device with panorama and
        /// volume sensors but no ceph sensor yields [XrayExtraoralPanorama, XrayVolume]. A device
        /// with none of these sensors yields an empty list.
        /// </summary>
        private static List<ClassicTakeType> GetClassicTakeTypesFromDevice(Evvovik.Acquisition.Common.Defines.Device device)
        {
            var classicTakeTypes = new List<ClassicTakeType>();
            if (device.GetSensorTypeForOrder(TypeOfExamination.ExtraoralPanoView) != SensorType.None)
            {
                classicTakeTypes.Add(ClassicTakeType.XrayExtraoralPanorama);
            }
            if (device.GetSensorTypeForOrder(TypeOfExamination.ExtraoralCephView) != SensorType.None)
            {
                classicTakeTypes.Add(ClassicTakeType.XrayExtraoralCeph);
            }
            if (device.GetSensorTypeForOrder(TypeOfExamination.ExtraoralVolume) != SensorType.None)
            {
                classicTakeTypes.Add(ClassicTakeType.XrayVolume);
            }
            return classicTakeTypes;
        }
        
        /// <summary>
        /// Searches the current user's personal store for a certificate by subject name. Passing
        /// false for validOnly lets expired or otherwise invalid certificates match too.
        /// </summary>
        private string GetCertificateFingerprint()
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                // Development uses a fixed subject name. Other environments append the machine
                // name to a prefix, so each machine looks for its own certificate.
                var subjectName = _environment.IsDevelopment()
                    ? SidexisRegistryKeys.ClientCertificateSubjectNameForDevelopment
                    : SidexisRegistryKeys.ClientCertificateSubjectNamePrefix + Environment.MachineName;
                var certificateCollection = store.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);
                if (certificateCollection.Count > 0)
                {
                    // When several certificates match, the last one in the collection's order is
                    // taken.
                    return certificateCollection[certificateCollection.Count - 1].Thumbprint;
                }
            }

            // Reached when no certificate matches or the store yields none.
            // UpdateDeviceFingerprint then sends this null to the server unchanged.
            return null;
        }

        private byte[] GetSecretFromFingerprint(string fingerprint)
        {
            return ProtectedData.Protect(Encoding.UTF8.GetBytes(fingerprint), null, DataProtectionScope.CurrentUser);
        }

        /// <summary>
        /// The thumbprint is read from the store on each call, so it reflects whatever certificate
        /// is installed at that moment, not at construction.
        /// </summary>
        public async Task UpdateDeviceFingerprint(string deviceUid)
        {
            await ServiceFacade.SetDeviceFingerprint(deviceUid, GetCertificateFingerprint());
        }

        private static List<ClassicTakeType> GetClassicTakeTypesFromNetworkDevice(RegisteredDeviceInfo device)
        {
            var classicTakeTypes = new List<ClassicTakeType>();
            if (device.SupportedClassicTakeTypes.Contains(ClassicTakeType.XrayExtraoralPanorama.ToString()))
            {
                classicTakeTypes.Add(ClassicTakeType.XrayExtraoralPanorama);
            }
            if (device.SupportedClassicTakeTypes.Contains(ClassicTakeType.XrayExtraoralCeph.ToString()))
            {
                classicTakeTypes.Add(ClassicTakeType.XrayExtraoralCeph);
            }
            if (device.SupportedClassicTakeTypes.Contains(ClassicTakeType.XrayVolume.ToString()))
            {
                classicTakeTypes.Add(ClassicTakeType.XrayVolume);
            }
            return classicTakeTypes;
        }
        public async Task DeleteDevice(string deviceUid)
        {
            await ServiceFacade.UnregisterDevice(deviceUid);
        }

        /// <summary>
        /// The client's task is returned without await, so an exception thrown synchronously by the
        /// client, such as one caused by a null ServiceFacade, surfaces at this call rather than
        /// when the task is awaited. The same applies to StoreMetadata and the volume overload.
        /// </summary>
        public Task<RasterImageAcquiredInfo> Acquire(RasterImageAcquisitionInfo rasterImageAcquisitionInfo, byte[] pixelData) => ServiceFacade.Acquire(rasterImageAcquisitionInfo, pixelData);
        
        public Task StoreMetadata(object metadataObject, Guid anchorGuid, string metadataNamespace, string metadataKey) => ServiceFacade.StoreMetadata(metadataObject, anchorGuid, metadataNamespace, metadataKey);

        public Task<VolumeAcquiredInfo> Acquire(VolumeAcquisitionInfo volumeAcquisitionInfo, byte[] volume) => ServiceFacade.Acquire(volumeAcquisitionInfo, volume);

        /// <summary>
        /// Returns the client's list of station names unchanged.
        /// </summary>
        public async Task<List<string>> GetSidexisStations()
        {
            return await ServiceFacade.GetSidexisStations();
        }

        /// <summary>
        /// The driver options come from the server on each call; nothing is cached here.
        /// </summary>
        public async Task<DriverOptions> GetGlobalConfiguration()
        {
            return await ServiceFacade.GetGlobalConfiguration();
        }
    }
}
