/*
 * Gathers the data packages of one acquisition into an FFPMedia and, once the recording-begin
 * text, the recording-end text and a parsed processed image have all arrived, imports the image
 * into Sidexis through ISidexisServerWrapper. AddData takes one package per call, fills _media and
 * sets the flags that start ImportImages exactly once. ImportImages reads the image's embedded
 * metadata into _media, builds the acquisition record, uploads the pixels and keeps the
 * identifiers Sidexis returns in _acquiredImageInfo. StopAsync runs afterwards and attaches
 * further metadata under those identifiers, so it depends on a finished ImportImages. Failures in
 * both import methods are rethrown as AcquisitionServerException with EC_SIDSRV_IMPORT_FAILED.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Acquisition2;
using DeviceAcquisition;
using Microsoft.Extensions.Options;
using Evvovik.Acquisition.AcquisitionServer.Core.Versions;
using Evvovik.Acquisition.Common.DataStorage;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.Acquisition.Common.Defines.DTOs.FFP;
using Evvovik.Acquisition.Common.Defines.Exceptions;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.Localization.Properties;
using Evvovik.Acquisition.SidexisDriver;
using Evvovik.Acquisition.SidexisDriver.Common.DTOs;
using Evvovik.Acquisition.SidexisDriver.Common.Media;
using Evvovik.Api.AppServices.Latest.Types.Media;

namespace SidexisImport
{
    /// <summary>
    /// The job state used here (IsRunning, RecordingFinished, ImportStarted, Progress, Result,
    /// Order, ClientInfo, StudyUid) is not declared in this class, so it comes from
    /// AcquisitionJobBase or its own bases.
    /// </summary>
    public class SidexisDataImporter : AcquisitionJobBase, IDataStorage, IAcquisitionService
    {
        private readonly ISidexisServerWrapper _sidexisServer;
        private readonly IAcquisitionServerVersion _acquisitionServerVersion;
        private readonly SidexisOptions _sidexisOptions;
        private readonly ILogger<SidexisDataImporter> _logger;
        private readonly IPerformanceLogger _performanceLogger;
        /// <summary>
        /// Set by ImportImages from the AddScanMedia result. StopAsync attaches metadata under its
        /// MediaUID and ImageInfo.ImageUID.
        /// </summary>
        private RasterImageAcquiredInfo _acquiredImageInfo;
        /// <summary>
        /// Holds everything received across AddData calls plus the DTOs that ExtractImageMetaData
        /// parses out of the processed image.
        /// </summary>
        private FFPMedia _media;
        /// <summary>
        /// Becomes true only after a processed image parses without error, so a failed parse keeps
        /// the import gate closed.
        /// </summary>
        private bool _moduleInitialized;

        public SidexisDataImporter(
            ISidexisServerWrapper sidexisServer,
            IAcquisitionServerVersion acquisitionServerVersion,
            IOptions<SidexisOptions> sidexisOptions,
            ILogger<SidexisDataImporter> logger,
            IPerformanceLogger performanceLogger)
        {
            // Created up front so that the first AddData call can write into it.
            _media = new FFPMedia();
            _sidexisServer = sidexisServer;
            _acquisitionServerVersion = acquisitionServerVersion;
            // The options value is read once here. OmitRecordingData is checked when the
            // acquisition record is built.
            _sidexisOptions = sidexisOptions.Value;
            _logger = logger;
            _performanceLogger = performanceLogger;
            _moduleInitialized = false;
        }

        public async Task AddData(DataPackage package)
        {
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            try
            {
                switch (package.FileType)
                {
                    // An InvalidOperationException from deserialization is logged as a warning and
                    // swallowed. AddData then returns normally, this image is not stored, and
                    // LogEnd is skipped for it.
                    case FileType.FILE_TYPE_PROCESSEDIMAGEDATA:
                        try
                        {
                            _performanceLogger.LogBegin("File " + package.FileName);

                            var imageContainer = XmlHelper<ImageContainer>.DeserializeFromBlob(package.Data);
                            _media.ProcessedImage = imageContainer;
                            _logger.Debug("Processed image received: {0}", package.FileName);
                            // Set only after the image is assigned, so the import cannot start
                            // without a parsed image.
                            _moduleInitialized = true;

                            _performanceLogger.LogEnd("File " + package.FileName);
                        }
                        catch (InvalidOperationException ex)
                        {
                            _logger.Warn(ex.Message, ex);
                        }

                        break;
                    case FileType.FILE_TYPE_PAN_PRECALC:
                        _performanceLogger.LogBegin("Pan precalc for file " + package.FileName);
                        // StopAsync later uses the PanPrecalc count to decide whether to send the
                        // scan, precalc, raw-image and snapshot metadata.
                        _media.AddPanPrecalc(package.Data);
                        _logger.Debug("Pan precalc received: {0}", package.FileName);
                        _performanceLogger.LogEnd("Pan precalc for file " + package.FileName);
                        break;
                    // Preview images are logged only. Their data is discarded.
                    case FileType.FILE_TYPE_PREVIEWIMAGE:
                        _logger.Debug("Preview image received: {0}", package.FileName);
                        break;
                    case FileType.FILE_TYPE_RECORDINGDATA_BEGINV2:
                        using (var stream = new MemoryStream(package.Data))
                        using (var reader = new StreamReader(stream, true))
                        {
                            _media.RecordingBegin = reader.ReadToEnd();
                        }

                        // This is one of the three conditions for the import gate below.
                        IsRunning = true;
                        break;
                    case FileType.FILE_TYPE_RECORDINGDATA_END:
                        using (var stream = new MemoryStream(package.Data))
                        using (var reader = new StreamReader(stream, true))
                        {
                            _media.RecordingEnd = reader.ReadToEnd();
                        }

                        RecordingFinished = true;
                        break;
                    // Any other file type is traced and ignored.
                    default:
                        _logger.Trace("FileType: {0} FileName: {1}", package.FileType, package.FileName);
                        break;
                }

                // The gate is checked after every package, so arrival order does not matter. For
                // example, if begin, image and end arrive in that order, the end package opens it.
                // ImportStarted is set before the await, so packages that arrive later do not
                // start a second import.
                if (IsRunning && RecordingFinished && _moduleInitialized && !ImportStarted)
                {
                    ImportStarted = true;
                    await ImportImages();
                }
            }
            catch (Exception exception)
            {
                // Errors, including an AcquisitionServerException from ImportImages, are logged
                // and rethrown with their original stack.
                _logger.Error("Failed to add data", exception);
                throw;
            }
        }

        public async Task ImportImages()
        {
            try
            {
                _performanceLogger.LogBegin("ImportImages");
                _logger.Info("Importing images into Sidexis");

                // The `as` cast yields null when the order params are of a different type.
                await _sidexisServer.PrepareImportAsync(Order.OrderUid, Order.Params as AcquisitionOrderParams, ClientInfo);

                var computerName = ClientInfo.ComputerName;
                var userName = ClientInfo.UserName;
                var processedImage = _media.ProcessedImage;
                // Besides returning the image metadata, this fills _media.ScanDataDTO,
                // DataProcessingDTO and the snapshot DTOs. It must run before the lines below read
                // them.
                var imageMetaData = ExtractImageMetaData(processedImage);

                var imageHeader = imageMetaData.ImageHeader;
                var autocorrInfo = imageMetaData.AutoCorrAcquisitionInfo;
                var orientation = imageMetaData.OrientationMarker;

                Progress = 30;

                var processingVersion = string.Format("{0}.{1}.{2}.{3}",
                    _media.DataProcessingDTO.VersionMajor,
                    _media.DataProcessingDTO.VersionMinor,
                    _media.DataProcessingDTO.VersionBuild,
                    _media.DataProcessingDTO.VersionRevision);

                var generalAcquisitionInfo = _media.GeneralAcquisitionInfo;
                // Rounds to two decimals, for example 7.456 becomes 7.46. Math.Round without a
                // MidpointRounding argument rounds halves to even.
                generalAcquisitionInfo.ExposureProgramCurrent = Math.Round(_media.ScanDataDTO.TubeCurrent, 2);
                generalAcquisitionInfo.SoftwareVersion =
                    string.Format("AcquisitionServer {0}", _acquisitionServerVersion.Get());
                generalAcquisitionInfo.DeviceSerialNumber = Order.Device.SerialNumber.ToString();
                // Convert.ToInt32 rounds floating-point inputs to the nearest integer, with halves
                // going to even: 2.5 becomes 2 and 3.5 becomes 4.
                generalAcquisitionInfo.ExposureTimeMs = Convert.ToInt32(_media.ScanDataDTO.ExposureTime);
                generalAcquisitionInfo.ExposureProgramVoltage = Convert.ToInt32(_media.ScanDataDTO.TubeVoltage);
                generalAcquisitionInfo.ImageProcessingVersion = processingVersion;
                // `== true` also covers a nullable flag, where null counts as false. When this
                // branch is not taken, ExposureSuccessful keeps its existing value.
                if (generalAcquisitionInfo.AutoExposure == true)
                {
                    generalAcquisitionInfo.ExposureSuccessful = !_media.ScanDataDTO.ExposureAborted;
                }

                // Arguments are positional. Null keywords become an empty array, and recording
                // data is passed as null when OmitRecordingData is set.
                var acquisitionInfo = new RasterImageAcquisitionInfo(
                    StudyUid,
                    null,
                    computerName,
                    userName,
                    Order.OrderUid,
                    IsDemoMode,
                    true,
                    ((AcquisitionOrderParams)Order.Params).Keywords ?? new string[0],
                    imageHeader,
                    generalAcquisitionInfo,
                    orientation,
                    null,
                    autocorrInfo,
                    null,
                    _sidexisOptions.OmitRecordingData ? null : _media.RecordingData);

                // The acquisition is started before the scan media is added, both using the same
                // acquisitionInfo.
                await StartAcquisitionAsync(acquisitionInfo);

                // The returned identifiers are kept for the AddMetaData call below and for
                // StopAsync.
                _acquiredImageInfo = await _sidexisServer.AddScanMedia(acquisitionInfo, processedImage.PixelData);

                // The image metadata is attached to the image UID, whereas several StopAsync
                // entries go on the media UID.
                await _sidexisServer.AddMetaData(imageMetaData, _acquiredImageInfo.ImageInfo.ImageUID,
                    "FFPMetaData", ImageMetaData.METADATA_KEY);

                _performanceLogger.LogEnd("ImportImages");
            }
            catch (Exception ex)
            {
                _logger.Error("AcquisitionServerException - EC_SIDSRV_IMPORT_FAILED", ex);
                // Every failure in the import is wrapped, and the original exception is kept as
                // the inner exception.
                throw new AcquisitionServerException(AcqSrvErrorCodes.EC_SIDSRV_IMPORT_FAILED,
                    ErrorMessageResources.ERR_SDX_IMPORT_FAILED, ex);
            }
        }

        /// <summary>
        /// Finishes the job after the import by attaching the remaining metadata, setting Result
        /// and ending with Progress at 100. A missing processed image is thrown as an error and
        /// then wrapped like any other failure.
        /// </summary>
        public async Task StopAsync()
        {
            try
            {
                if (_media.ProcessedImage == null)
                {
                    throw new Exception("No processed image available");
                }

                _logger.Info("Importing metadata into Sidexis");
                Progress = 10;
                _logger.Debug("Adding scan metadata");
                Progress = 50;
                _logger.Debug("Adding precalc metadata");

                // Scan, precalc, raw-image and snapshot metadata are sent only when at least one
                // pan precalc package arrived. Otherwise only the recording-begin text is stored.
                if (_media.PanPrecalc.Count > 0)
                {
                    // Scan data and raw-image data go on the media UID, while both snapshot
                    // versions go on the image UID.
                    await _sidexisServer.AddMetaData(_media.ScanDataDTO, _acquiredImageInfo.MediaUID,
                        "FFPMetaData", ScanDataDTO.METADATA_KEY);

                    if (_media.PanPrecalc != null)
                    {
                        var preCalc = new PreCalcDTO();
                        preCalc.PanPrecalc = _media.PanPrecalc;
                        await _sidexisServer.AddMetaData(preCalc, _acquiredImageInfo.MediaUID,
                            "FFPMetaData", PreCalcDTO.METADATA_KEY);
                    }

                    if (_media.RawImageDto != null)
                    {
                        await _sidexisServer.AddMetaData(_media.RawImageDto, _acquiredImageInfo.MediaUID,
                            "FFPMetaData", RawImageDTO.METADATA_KEY);
                    }

                    await _sidexisServer.AddMetaData(_media.SnapshotBasicDTO, _acquiredImageInfo.ImageInfo.ImageUID,
                        "FFPMetaData", SnapshotBasicDTO.METADATA_KEY);
                    await _sidexisServer.AddMetaData(_media.SnapshotBasicDTOV2, _acquiredImageInfo.ImageInfo.ImageUID,
                        "FFPMetaData", SnapshotBasicDTOV2.METADATA_KEY);
                }

                // The recording-begin text is attached to the study rather than to the image or
                // the media, under its own "RecordingMetaData" category.
                await _sidexisServer.AddMetaData(_media.RecordingBegin, StudyUid,
                    "RecordingMetaData", RecordingBeginV2.METADATA_KEY);

                _logger.Info("Import finished");
                // The recording-end text received in AddData becomes the job's result.
                Result = _media.RecordingEnd;
                Progress = 100;
            }
            catch (Exception ex)
            {
                _logger.Error("AcquisitionServerException - EC_SIDSRV_IMPORT_FAILED", ex);
                throw new AcquisitionServerException(AcqSrvErrorCodes.EC_SIDSRV_IMPORT_FAILED,
                    ErrorMessageResources.ERR_SDX_IMPORT_FAILED, ex);
            }
        }

        /// <summary>
        /// Walks every metadata entry of the image and returns the last ImageMetaData entry, or
        /// null if there is none. The other recognised kinds are deserialized into _media as a side
        /// effect; unrecognised kinds are skipped. An ImageMetaData parse error propagates to
        /// ImportImages, but errors in the other kinds are only logged, and the matching _media
        /// field keeps its earlier value.
        /// </summary>
        private ImageMetaData ExtractImageMetaData(ImageContainer imageContainer)
        {
            ImageMetaData imageMetaData = null;
            foreach (var metaData in imageContainer.MetaData)
            {
                if (metaData.Kind == MetaDataKind.ImageMetaData)
                {
                    imageMetaData = XmlHelper<ImageMetaData>.DeserializeFromBlob(metaData.Data);
                }
                else if (metaData.Kind == MetaDataKind.FFPSnapshotDataV2)
                {
                    try
                    {
                        // The DTO is assigned before Validate runs, so it stays on _media even
                        // when validation throws and the error is only logged.
                        _media.SnapshotBasicDTOV2 = XmlHelper<SnapshotBasicDTOV2>.DeserializeFromBlob(metaData.Data);
                        _media.SnapshotBasicDTOV2.Validate(CultureInfo.InvariantCulture);
                    }
                    catch (Exception exception)
                    {
                        _logger.Error("Failed to deserialize snapshot metadata", exception);
                    }
                }
                else if (metaData.Kind == MetaDataKind.FFPSnapshotData)
                {
                    try
                    {
                        _media.SnapshotBasicDTO = XmlHelper<SnapshotBasicDTO>.DeserializeFromBlob(metaData.Data);
                        _media.SnapshotBasicDTO.Validate(CultureInfo.InvariantCulture);
                    }
                    catch (Exception exception)
                    {
                        _logger.Error("Failed to deserialize snapshot metadata", exception);
                    }
                }
                else if (metaData.Kind == MetaDataKind.ScanData)
                {
                    try
                    {
                        _media.ScanDataDTO = XmlHelper<ScanDataDTO>.DeserializeFromBlob(metaData.Data);
                        _media.ScanDataDTO.Validate(CultureInfo.InvariantCulture);
                    }
                    catch (Exception exception)
                    {
                        _logger.Error("Failed to deserialize recording metadata", exception);
                    }
                }
                else if (metaData.Kind == MetaDataKind.DataProcessing)
                {
                    try
                    {
                        // Unlike the other DTOs, the processing DTO is not validated after it is
                        // parsed.
                        _media.DataProcessingDTO = XmlHelper<DataProcessingDTO>.DeserializeFromBlob(metaData.Data);
                    }
                    catch (Exception exception)
                    {
                        _logger.Error("Failed to deserialize snapshot metadata", exception);
                    }
                }
            }

            return imageMetaData;
        }
    }
}
