/*
 * Assembles one volume from a stream of typed data packages and then imports it with its patient
 * and metadata through the server wrapper. AddData switches on the package's FileType: slice
 * packages are parsed by SIMReaderLight and their parts are appended to one shared VolumeMedia,
 * while other types fill in metadata, recording begin/end text or extra JSON. Once begin, end and
 * a slice package have all been seen, it requests the stop a single time. StopAsync then builds a
 * VolumeAcquisitionInfo from the collected state, adds the volume to the database and stores its
 * metadata, raising Progress to 10, 50 and 80 along the way.
 */
using Evvovik.Api.AppServices.Latest.Types.Media;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using Evvovik.Acquisition.AcquisitionServer.Core.Versions;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.SidexisDriver;
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;
using Evvovik.Acquisition.Common.Defines.Via;
using Evvovik.Acquisition.Common.Defines.DTOs.Volume;
using Evvovik.Acquisition.SidexisDriver.Common.DTOs;
using Evvovik.Acquisition.Common.Defines.Exceptions;
using Evvovik.Acquisition.SidexisDriver.Common.Media;
using Evvovik.Acquisition.Localization.Properties;
using Microsoft.Extensions.Options;
using DeviceAcquisition;
using ApiMaterialInformation = Evvovik.Api.AppServices.Latest.Types.Media.MaterialInformation;
using MediaMaterialInformation = Evvovik.Acquisition.Common.Defines.Media.MaterialInformation;

namespace SidexisAcquisition
{
    /// <summary>
    /// This class decomposes .SIM file containing the volume to the singles pieces via the <see cref="ISidexisServerWrapper"/>.
    /// </summary>
    public class SidexisDataImporter : AcquisitionJobBase, IAcquisitionDriver, Acquisition2.IAcquisitionService
    {
        /// <summary>
        /// Used only in StopAsync, to ensure the patient, add the volume to the database and store
        /// metadata.
        /// </summary>
        private readonly ISidexisServerWrapper _serverWrapper;
        /// <summary>
        /// Read for ForceGarbageCollection, which adds forced collections in both paths, and for
        /// IsUsedWithLdoOrNG, which drops the patient entry id from the import.
        /// </summary>
        private readonly SidexisOptions _sidexisOptions;
        private readonly IAcquisitionServerVersion _sasAcqSrvVersion;
        private readonly ILogger<SidexisDataImporter> _logger;
        private readonly IPerformanceLogger _perfLogger;

        /// <summary>
        /// Accumulator filled by every AddData call and read by StopAsync; it is created once in
        /// the constructor, so one instance assembles a single volume.
        /// </summary>
        private VolumeMedia _volumeToCreate;

        /// <summary>
        /// Set after a volume slice package has been processed, despite its name; it is one of the
        /// three conditions that trigger the stop request.
        /// </summary>
        private bool _gotEnd;


        /// <summary>
        /// The options Value is read once here, so later option changes are not seen by this
        /// instance.
        /// </summary>
        public SidexisDataImporter(
            ISidexisServerWrapper sidexisWrapper,
            IOptions<SidexisOptions> sidexisOptions,
            IAcquisitionServerVersion sasAcqSrvVersion,
            ILogger<SidexisDataImporter> logger, 
            IPerformanceLogger perfLogger)
        {
            _volumeToCreate = new VolumeMedia();
            _serverWrapper = sidexisWrapper;
            _sidexisOptions = sidexisOptions.Value;
            _sasAcqSrvVersion = sasAcqSrvVersion;
            _logger = logger;
            _perfLogger = perfLogger;
            _gotEnd = false;
        }


        /// <summary>
        /// Runs synchronously and returns a completed task; any exception in any branch is wrapped
        /// in an AcquisitionServerException with the import-failed code.
        /// </summary>
        public Task AddData(DataPackage fileToImport)
        {
            try
            {
                if (fileToImport.FileType == FileType.FILE_TYPE_VOLUMESLICE)
                {
                    _perfLogger.LogBegin("DriverService.VolumeSlice - " + fileToImport.FileName);

                    SIMReaderLight reader = new SIMReaderLight(fileToImport.FileBytes);

                    // When enabled, forces a full blocking collection of every generation before
                    // the slice's metadata and parts are read.
                    if (_sidexisOptions.ForceGarbageCollection)
                    {
                        GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                    }

                    _perfLogger.LogBegin("DriverService.VolumeSlice - Deserialize");

                    // Keeps the first non-null material information. A slice without it leaves the
                    // field null, so the next slice is tried, and later slices never overwrite a
                    // value once it is set.
                    if (_volumeToCreate.MaterialInformation == null)
                    {
                        _volumeToCreate.MaterialInformation = reader.GetGlobalMetaDataMaterialInformation();

                        if (_volumeToCreate.MaterialInformation != null)
                        {
                            _logger.Debug("Read material information of volume '{0}'.", fileToImport.FileName);
                        }
                    }

                    // Same first-wins rule for the stitching blob, which is kept unparsed as
                    // RawData of a new StitchingDTO.
                    if (_volumeToCreate.StitchingDto == null)
                    {
                        byte[] stitchingBlob = reader.GetGlobalMetaDataStitchingDPInformationBlob();

                        if (stitchingBlob != null)
                        {
                            _volumeToCreate.StitchingDto = new StitchingDTO
                            {
                                RawData = stitchingBlob
                            };
                            _logger.Debug("Read stitching information of volume '{0}'.", fileToImport.FileName);
                        }
                    }

                    _perfLogger.LogEnd("DriverService.VolumeSlice - Deserialize");

                    _perfLogger.LogBegin("DriverService.VolumeSlice - Add");

                    // Appends parts in index order 0 to partCount - 1; a slice with zero parts
                    // adds nothing but still counts as a received slice below.
                    int partCount = reader.GetPartCount();
                    for (var i = 0; i < partCount; i++)
                    {
                        var imageContainer = reader.GetPart(i);

                        _volumeToCreate.AddData(imageContainer);

                        if (_sidexisOptions.ForceGarbageCollection)
                        {
                            imageContainer = null;
                        }
                    }

                    _perfLogger.LogEnd("DriverService.VolumeSlice - Add");

                    _logger.Debug("Imported {1} parts of volume '{0}'.", fileToImport.FileName, partCount);

                    _gotEnd = true;

                    _perfLogger.LogEnd("DriverService.VolumeSlice - " + fileToImport.FileName);
                }
                else if (fileToImport.FileType == FileType.FILE_TYPE_VOLUMEMETADATA)
                {
                    _perfLogger.LogBegin("DriverService.FILE_TYPE_VOLUMEMETADATA - " + fileToImport.FileName);
                    // Each metadata package replaces any earlier one, so the last received wins.
                    _volumeToCreate.VolumeMetaDataDto =
                        XmlHelper<VolumeMetaDataDTO>.DeserializeFromBlob(fileToImport.FileBytes);
                    _logger.Debug("Imported volume meta data of '{0}'.", fileToImport.FileName);
                    _perfLogger.LogEnd("DriverService.FILE_TYPE_VOLUMEMETADATA - " + fileToImport.FileName);
                }
                else if (fileToImport.FileType == FileType.FILE_TYPE_RECORDINGDATA_END)
                {
                    // The reader detects a byte order mark to pick the encoding, and the whole
                    // payload is taken as the recording end text.
                    using (var memStream = new MemoryStream(fileToImport.FileBytes))
                    using (StreamReader readerSlice = new StreamReader(memStream, true))
                    {
                        _volumeToCreate.SetRecordingEnd(readerSlice.ReadToEnd());
                    }

                    IsEndReceived = true;
                }
                else if (fileToImport.FileType == FileType.FILE_TYPE_RECORDINGDATA_BEGINV2)
                {
                    // Recording begin text is read the same way; IsRunning marks that the begin
                    // package arrived.
                    using (var memStream = new MemoryStream(fileToImport.FileBytes))
                    using (StreamReader readerSlice = new StreamReader(memStream, true))
                    {
                        _volumeToCreate.SetRecordingBegin(readerSlice.ReadToEnd());
                    }

                    IsRunning = true;
                }
                else if (fileToImport.FileType == FileType.FILE_TYPE_VIA_RESULT)
                {
                    // Only VIA results of type VolumeComplementaryJson are kept, decoded as UTF-8
                    // and appended without checking for duplicates; other result types are dropped
                    // silently.
                    var viaResultValue = new ViaResult(fileToImport.FileBytes);
                    if (viaResultValue.GetFileResultType() == ViaResultTypes.VolumeComplementaryJson)
                    {
                        _volumeToCreate.DynamicJsons.Add(Encoding.UTF8.GetString(viaResultValue.ResultBytes));
                    }
                }
                else
                {
                    // Unknown package types are only traced and otherwise ignored.
                    _logger.Trace("Receiving unknown data type '{0}' for volume '{1}'.", fileToImport.FileType, fileToImport.FileName);
                }

                // Checked after every package, so whichever of begin, end or slice arrives last
                // triggers the stop. Setting IsStopRequested first makes later packages skip this
                // block.
                if (IsRunning && IsEndReceived && _gotEnd && !IsStopRequested)
                {
                    IsStopRequested = true;
                    RequestStop();
                }
            }
            catch (Exception ex)
            {
                throw new AcquisitionServerException(AcqSrvErrorCodes.EC_SIDSRV_IMPORT_FAILED,
                    ErrorMessageResources.ERR_SDX_IMPORT_FAILED, ex);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Steps run in order: patient first, then metadata parsing, header and info building,
        /// acquisition start, database insert and metadata storage; any failure is logged and
        /// wrapped with its message.
        /// </summary>
        public async Task StopAsync()
        {
            try
            {
                // The order parameters are passed with an 'as' cast, so a parameter object of
                // another type arrives as null.
                await _serverWrapper.EnsurePatientAsync(Order.SessionId, Order.Parameters as AcquisitionOrderParams, Patient);

                Progress = 10;
                _logger.Debug("Patient is available, creating volume acquisition info.");

                // Must come before the reads below, because it fills ScanDataDTO and
                // DataProcessingDTO from the collected metadata; if no slice metadata entry
                // exists, the header access throws and is wrapped by the catch.
                VolumeSliceMetaData sliceMetaData = DeserializeMetaData();

                var imageHeader = new VolumeHeader
                {
                    Version = sliceMetaData.Version,
                    Description = sliceMetaData.Description,
                    CreationDateTime = sliceMetaData.CreationDateTime,
                    VoxelSizeX = sliceMetaData.VoxelSizeX,
                    VoxelSizeY = sliceMetaData.VoxelSizeY,
                    VoxelSizeZ = sliceMetaData.VoxelSizeZ,
                    BitsPerPixel = sliceMetaData.BitsPerPixel,
                    LocaleSettings = sliceMetaData.LocaleSettings
                };

                _logger.Debug("Created volume header.");

                GeneralAcquisitionInfo generalInfo = _volumeToCreate.GeneralAcquisitionInfo;
                // Rounded to two decimals, e.g. 97.456 becomes 97.46.
                generalInfo.PercentageOfGoodDetectors = Math.Round(_volumeToCreate.ScanDataDTO.PercentageOfGoodDetectors, 2);

                // Doubled braces in the format string yield literal JSON braces; a module "M" and
                // algorithm "A" give
                // {"ImagingSoftwareModule":"M","ReconstructionAlgorithm":"A",...}.
                string dynamicJsonString = string.Format(
                    "{{\"ImagingSoftwareModule\":\"{0}\",\"ReconstructionAlgorithm\":\"{1}\",\"ReconstructionKernel\":\"{2}\",\"ScannerSoftwareVersion\":\"{3}\"}}",
                    _volumeToCreate.DataProcessingDTO.ImagingSoftwareModule,
                    _volumeToCreate.DataProcessingDTO.ReconstructionAlgorithm,
                    _volumeToCreate.DataProcessingDTO.ReconstructionKernel,
                    _volumeToCreate.DataProcessingDTO.ScannerSoftwareVersion);

                // The filter flag can only be switched off here: a true value becomes false when
                // the scan data says the advanced filter was disabled, and other values are left
                // alone.
                if (generalInfo.AdvancedFilter == true)
                {
                    generalInfo.AdvancedFilter = !_volumeToCreate.ScanDataDTO.AdvancedReconstructionFilterDisabled;
                }

                generalInfo.AcqSrvVersion = string.Format("SAS {0}", _sasAcqSrvVersion.Get());
                generalInfo.EscanVersion = Order.Device.SoftwareVersion.ToString();
                generalInfo.DynamicJsonInformation = dynamicJsonString;
                // Convert.ToInt32 rounds a fractional value to the nearest integer with ties to
                // even, so 12.5 becomes 12 and 13.5 becomes 14.
                generalInfo.AcquisitionTime = Convert.ToInt32(_volumeToCreate.ScanDataDTO.AcquisitionTimeAggregated);
                generalInfo.TubeVoltage = Convert.ToInt32(_volumeToCreate.ScanDataDTO.AcquisitionReferenceVoltage);

                _logger.Debug("Dynamic JSON information: " + generalInfo.DynamicJsonInformation);

                var spatialInformation = new SpatialInformation();
                SimpleMaterialInformation simpleMaterialInformation = null;
                ApiMaterialInformation[] materialInformation = null;

                // Errors while building spatial and material data are rethrown with a
                // 'VolumeAcquisitionInfo' prefix and then wrapped again by the outer catch.
                try
                {
                    var pinholeOffsetPosition = new Evvovik.Api.AppServices.Latest.Types.Media.Vector3D(sliceMetaData.PinholeOffsetPositionX,
                        sliceMetaData.PinholeOffsetPositionY,
                        sliceMetaData.PinholeOffsetPositionZ);
                    var detectorPosition = new Evvovik.Api.AppServices.Latest.Types.Media.Vector3D(sliceMetaData.DetectorPositionX,
                        sliceMetaData.DetectorPositionY,
                        sliceMetaData.DetectorPositionZ);
                    var sourcePosition = new Evvovik.Api.AppServices.Latest.Types.Media.Vector3D(sliceMetaData.SourcePositionX,
                        sliceMetaData.SourcePositionY,
                        sliceMetaData.SourcePositionZ);

                    spatialInformation.PinholeOffsetPosition = pinholeOffsetPosition;
                    spatialInformation.DetectorPosition = detectorPosition;
                    spatialInformation.SourcePosition = sourcePosition;

                    // Null material information yields null here and also a null array below,
                    // through the null-conditional chain.
                    simpleMaterialInformation = ToSimpleMaterialInformation(_volumeToCreate.MaterialInformation);

                    // Each material parameter maps to one API entry with its name, attenuation at
                    // 50 keV, mean gray value and sigma.
                    materialInformation = _volumeToCreate.MaterialInformation?.Parameters?
                        .Select(parameter => new ApiMaterialInformation(parameter.DeveloperReadableName,
                            parameter.AttenuationAt50KeV,
                            parameter.MeanGrayValue,
                            parameter.Sigma))
                        .ToArray();
                }
                catch (Exception e)
                {
                    throw new Exception("Error while creating 'VolumeAcquisitionInfo': " + e.Message, e);
                }

                _logger.Debug("Created spatial and material information.");

                string patientLastName = Patient.LastName;
                string patientFirstName = Patient.FirstName;
                string patientEntryId = _volumeToCreate.PatientEntryIdFileName;

                // A second optional forced collection, run before the large info object is built.
                if (_sidexisOptions.ForceGarbageCollection)
                {
                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                }

                // Missing assigned image set keys become an empty array, and the patient entry id
                // is passed as null when IsUsedWithLdoOrNG is set.
                var volumeAcquisitionInfo = new VolumeAcquisitionInfo(
                    ScanId,
                    string.Empty,
                    patientLastName,
                    patientFirstName,
                    Order.SessionId,
                    IsAutoImport,
                    true,
                    ((AcquisitionOrderParams)Order.Parameters).AssignedImageSetKeys ?? new string[0],
                    imageHeader,
                    generalInfo,
                    spatialInformation,
                    simpleMaterialInformation,
                    materialInformation,
                    _volumeToCreate.DynamicJsons
                        .Select(json => new DynamicJsonInformation { Json = json })
                        .ToArray(),
                    _sidexisOptions.IsUsedWithLdoOrNG ? null : patientEntryId);

                // The acquisition is started before the volume is written, and the returned key of
                // the write is needed for the stitching metadata.
                await StartAcquisitionAsync(volumeAcquisitionInfo);

                var volumeAcquiredInfo = await _serverWrapper.AddVolumeToDB(volumeAcquisitionInfo, _volumeToCreate.Volume);

                Progress = 50;
                _logger.Debug("Volume was added to the database.");

                // Recording begin metadata is keyed by ScanId, while stitching metadata below is
                // keyed by the new volume's GUID and is stored only when a slice supplied a
                // stitching blob.
                await _serverWrapper.StoreMetaDataAsync(_volumeToCreate.RecordingBeginV2, ScanId,
                    SidexisDataIdentifiers.NAMESPACE, RecordingBeginV2.METADATA_KEY);

                if (_volumeToCreate.StitchingDto != null)
                {
                    await _serverWrapper.StoreMetaDataAsync(_volumeToCreate.StitchingDto, volumeAcquiredInfo.VolumeKey.Guid,
                        StitchingDTO.NAMESPACE, StitchingDTO.METADATA_KEY);
                }

                Progress = 80;
                _logger.Info("Volume import finished.");

                // The volume name becomes the job's result only after every store step succeeded.
                ResultName = _volumeToCreate.VolumeName;
            }
            catch (Exception e)
            {
                _logger.Error("Error while importing volume.", e);
                throw new AcquisitionServerException(AcqSrvErrorCodes.EC_SIDSRV_IMPORT_FAILED,
                    ErrorMessageResources.ERR_SDX_IMPORT_FAILED, e.Message, e);
            }
        }

        /// <summary>
        /// Walks all collected metadata entries, and the last entry of each kind wins. Scan data
        /// and data processing failures are logged and skipped, which keeps any earlier value. A
        /// slice metadata failure propagates to StopAsync, and without any slice entry null is
        /// returned.
        /// </summary>
        private VolumeSliceMetaData DeserializeMetaData()
        {
            VolumeSliceMetaData sliceMetaData = null;

            foreach (var m in _volumeToCreate.MetaData)
            {
                if (m.Kind == MetaDataKind.VolumeSliceMetaData)
                {
                    sliceMetaData = XmlHelper<VolumeSliceMetaData>.DeserializeFromBlob(m.RawDate);
                }
                else if (m.Kind == MetaDataKind.VolumeScanData)
                {
                    try
                    {
                        _volumeToCreate.ScanDataDTO = XmlHelper<ScanDataDTO>.DeserializeFromBlob(m.RawDate);
                        // Slice offsets are reset to an empty array on every deserialized scan
                        // data object.
                        _volumeToCreate.ScanDataDTO.SliceOffsets = Array.Empty<double>();
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Error while deserializing 'SingleScanDataInformation' of slice.", e);
                    }
                }
                else if (m.Kind == MetaDataKind.DataProcessing)
                {
                    try
                    {
                        _volumeToCreate.DataProcessingDTO = XmlHelper<DataProcessingDTO>
                            .DeserializeFromBlob(m.RawDate);
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Error while deserializing 'SingleDataProcessingInformation' of slice.", e);
                    }
                }
            }

            return sliceMetaData;
        }

        /// <summary>
        /// Wraps the raw material bytes for the API; null in gives null out.
        /// </summary>
        private static SimpleMaterialInformation ToSimpleMaterialInformation(MediaMaterialInformation materialInformation)
        {
            if (materialInformation == null)
            {
                return null;
            }

            return new SimpleMaterialInformation
            {
                RawData = materialInformation.RawData
            };
        }
    }
}
