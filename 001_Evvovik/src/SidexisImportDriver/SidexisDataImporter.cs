/*
 * Gathers the pieces of one acquisition as data packages arrive, then imports the finished image
 * and its metadata into Sidexis. AddData sorts each package by file type into a shared CephMedia
 * object and sets flags. Once a recording begin, a recording complete marker and a processed image
 * have all arrived, it signals completion once. StopAsync then reads the stored image container.
 * It opens the order, builds the image header and acquisition info, imports the pixels and stores
 * the recording-begin metadata. Any failure in that import is rethrown as a single Sidexis import
 * error.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DeviceAcquisition;
using Microsoft.Extensions.Options;
using Evvovik.Acquisition.AcquisitionServer.Core.Versions;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.Acquisition.Common.Defines.Exceptions;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.Localization.Properties;
using Evvovik.Acquisition.SidexisDriver;
using Evvovik.Acquisition.SidexisDriver.Common.Media;
using Evvovik.Acquisition.Tools.Common.Acquisition;
using Evvovik.Api.AppServices.Latest.Types.Media;

namespace SidexisImportDriver
{
    /// <summary>
    /// Collects the data of an acquisition and imports the image into Sidexis.
    /// </summary>
    public class SidexisDataImporter : AcquisitionJobBase, DataSinks.IDataSink, Acquisition2.IAcquisitionService
    {
        private readonly ISidexisServerWrapper sidexisServer;
        private readonly IAcquisitionServerVersion asVersion;
        private readonly SidexisOptions options;
        private readonly ILogger<SidexisDataImporter> logger;
        private readonly IPerformanceLogger performanceLogger;
        /// <summary>
        /// Holds everything collected by AddData and ReadImageMetaData until StopAsync consumes it;
        /// it is created once per importer and never replaced.
        /// </summary>
        private CephMedia process;
        /// <summary>
        /// Set only by the first processed image that arrives before the import starts; it is one
        /// of the conditions for starting the import.
        /// </summary>
        private bool processedImageReceived;

        public SidexisDataImporter(ISidexisServerWrapper sidexisServer, IAcquisitionServerVersion asVersion, IOptions<SidexisOptions> options, ILogger<SidexisDataImporter> logger, IPerformanceLogger performanceLogger)
        {
            this.process = new CephMedia();
            this.sidexisServer = sidexisServer;
            this.asVersion = asVersion;
            // The options value is read once here, so later changes to the options are not seen by
            // this importer.
            this.options = options.Value;
            this.logger = logger;
            this.performanceLogger = performanceLogger;
            this.processedImageReceived = false;
        }

        /// <summary>
        /// Adds data to the job
        /// </summary>
        public Task AddData(DataPackage dataPackage)
        {
            try
            {
                // Packages may arrive in any order; each case only stores its payload and sets
                // flags, and the completion check after the switch decides when to start.
                switch (dataPackage.FileType)
                {
                    case FileType.FILE_TYPE_PROCESSEDIMAGEDATA:
                        {
                            this.performanceLogger.LogBegin("ProcessedImageData " + dataPackage.FileName);

                            ImageContainer imageContainer = XmlHelper<ImageContainer>.DeserializeFromBlob(dataPackage.Blob);
                            this.process.ImageContainer = imageContainer;

                            this.logger.Debug("Info received: ProcessedImageData {name}", dataPackage.FileName);

                            // Once the import has started, the new container has already replaced
                            // the stored one, but this returns before the end-of-timing log and
                            // before the completion check.
                            if (this.ImportStarted)
                            {
                                return Task.CompletedTask;
                            }

                            this.processedImageReceived = true;
                            this.performanceLogger.LogEnd("ProcessedImageData " + dataPackage.FileName);
                            break;
                        }
                    case FileType.FILE_TYPE_PREVIEWIMAGE:
                        {
                            this.process.PreviewImage = dataPackage.Blob;
                            this.logger.Debug("Info received: PreviewImage {name}", dataPackage.FileName);
                            break;
                        }
                    case FileType.FILE_TYPE_RECORDINGDATA_BEGINV1:
                        {
                            // The reader detects the text encoding from a byte order mark if one
                            // is present, otherwise it falls back to UTF-8.
                            using (var stream = new MemoryStream(dataPackage.Blob))
                            using (var reader = new StreamReader(stream, true))
                            {
                                this.process.RecordingBeginV1Data = reader.ReadToEnd();
                                this.IsRunning = true;
                                // A V1 begin package marks both running and complete, so V1 needs
                                // only this package and a processed image to start the import.
                                this.RecordingDataComplete = true;
                            }
                            break;
                        }
                    case FileType.FILE_TYPE_RECORDINGDATA_BEGINV2:
                        {
                            using (var stream = new MemoryStream(dataPackage.Blob))
                            using (var reader = new StreamReader(stream, true))
                            {
                                this.process.RecordingBeginV2Data = reader.ReadToEnd();
                                // A V2 begin package only marks the recording as running; the
                                // recording still counts as incomplete until an end package sets
                                // RecordingDataComplete.
                                this.IsRunning = true;
                            }
                            break;
                        }
                    case FileType.FILE_TYPE_RECORDINGDATA_END:
                        {
                            using (var stream = new MemoryStream(dataPackage.Blob))
                            using (var reader = new StreamReader(stream, true))
                            {
                                this.process.RecordingEndData = reader.ReadToEnd();
                                this.RecordingDataComplete = true;
                            }
                            break;
                        }
                    // Unknown file types are traced and ignored, but they still reach the
                    // completion check below.
                    default:
                        {
                            this.logger.Trace("Unhandled file type {FileType} {FileName}", dataPackage.FileType, dataPackage.FileName);
                            break;
                        }
                }

                // All four conditions must hold; the ImportStarted guard makes the signal fire
                // once even if more packages arrive. For example, V2 begin, processed image, then
                // end fires on the end package.
                if (this.IsRunning && this.RecordingDataComplete && this.processedImageReceived && !this.ImportStarted)
                {
                    this.ImportStarted = true;
                    this.SignalDataComplete();
                }
            }
            catch (Exception e)
            {
                this.logger.Error("Import of order failed!", e);
                // The bare throw rethrows the same exception with its original stack trace, after
                // logging.
                throw;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The empty body leaves the collected media and flags untouched.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Imports the collected image into Sidexis.
        /// </summary>
        public async Task StopAsync()
        {
            this.logger.Info("Organizing..");

            try
            {
                // The as-cast passes null when the order parameters are of another type, while the
                // direct cast further down would throw instead.
                await this.sidexisServer.OpenOrder(this.Order.OrderId, this.Order.OrderParams as AcquisitionOrderParams, this.Device);
                this.Progress = 0;

                ImageContainer imageContainer = this.process.ImageContainer;
                // This must run before the DTOs are used below, because it also fills
                // DataProcessingDTO and ScanDataDTO as a side effect. If no image metadata entry
                // exists it returns null, and the Width access then throws into the catch block.
                ImageMetaData imageMetaData = this.ReadImageMetaData(imageContainer);
                this.Progress = 30;

                string deviceName = this.Device.Name;
                string serialNumber = this.Device.SerialNumber;

                this.logger.Debug("Collecting image information");

                byte[] imageArray = imageContainer.PixelData;
                PixelFormat pxFormat = DataParser.ParsePixelFormat(imageMetaData.SensorType);

                ImageHeader header = new ImageHeader
                {
                    Width = imageMetaData.Width,
                    Height = imageMetaData.Height,
                    PixelFormat = pxFormat,
                    PixelSizeX = imageMetaData.PixelSizeX,
                    PixelSizeY = imageMetaData.PixelSizeY
                };

                // The four values are joined with semicolons in a fixed order: voltage, current,
                // acquisition times, program name. For example 85, 10, 9.4 and Pan give
                // "85;10;9.4;Pan".
                string exposureParameters = string.Format(
                    "{0};{1};{2};{3}",
                    this.process.DataProcessingDTO.XRayTube_Voltage,
                    this.process.DataProcessingDTO.XRayTube_Current,
                    this.process.DataProcessingDTO.AcqTimes,
                    this.process.DataProcessingDTO.ProgramName);

                GeneralAcquisitionInfo acquisitionInfo = this.process.AcquisitionInfo;
                acquisitionInfo.SoftwareVersion = string.Format("{0}", this.asVersion.Get());
                acquisitionInfo.ProfileCode = this.Order.AcquisitionProfile.ProfileCode.ToString();
                acquisitionInfo.ExposureParameters = exposureParameters;
                // Scan data is optional because its deserialization errors are only logged, so
                // dose and counts stay unset when it is missing.
                if (this.process.ScanDataDTO != null)
                {
                    // The dose is rounded to two decimals, for example 0.0456 becomes 0.05.
                    acquisitionInfo.Dose = Math.Round(this.process.ScanDataDTO.dose, 2);
                    // Convert.ToInt32 throws an OverflowException for values outside the int
                    // range, which ends up as an import failure.
                    acquisitionInfo.ColumnCount = Convert.ToInt32(this.process.ScanDataDTO.num_columns);
                    acquisitionInfo.RowCount = Convert.ToInt32(this.process.ScanDataDTO.num_rows);
                }

                OrientationMarker marker = DataParser.ParseOrientationMarker(imageMetaData.Orientation);

                RasterImageAcquisitionInfo info = new RasterImageAcquisitionInfo(
                    this.AcquisitionId,
                    null,
                    deviceName,
                    serialNumber,
                    this.Order.OrderId,
                    this.IsSimulated,
                    true,
                    ((AcquisitionOrderParams)this.Order.OrderParams).Tags ?? new string[0],
                    header,
                    acquisitionInfo,
                    marker,
                    null,
                    null,
                    null,
                    this.options.OmitImageComment ? null : this.process.ImageComment);

                // The acquisition is started before the pixel data is imported, and both complete
                // before the metadata is stored.
                await this.StartAcquisitionAsync<RasterImageAcquisitionInfo>(info);
                await this.sidexisServer.ImportData(info, imageArray);

                this.logger.Debug("Image imported");
                // The progress values 0, 30, 50 and 80 mark opening, metadata reading, image
                // import and metadata storage; success is reported without setting 100 here.
                this.Progress = 50;

                await this.sidexisServer.StoreMetaData(this.process.RecordingBeginPayloadV2, this.AcquisitionId, "RecordingBegin", RecordingBeginV2.METADATA_KEY);
                this.Progress = 80;

                this.logger.Info("Import finished");
                this.ReportSuccess(this.process.ResultMessage);
            }
            catch (Exception e)
            {
                this.logger.Error("ERR_SDX_IMPORT_FAILED", e);
                // Every failure, including null metadata and cast errors, is logged and wrapped
                // with the Sidexis import error code, with the original kept as the inner
                // exception.
                throw new AcquisitionServerException(AcqSrvErrorCodes.EC_SIDSRV_IMPORT_FAILED, ErrorMessageResources.ERR_SDX_IMPORT_FAILED, e);
            }
        }

        /// <summary>
        /// Walks every metadata entry; if several image metadata entries exist, the last one wins.
        /// </summary>
        private ImageMetaData ReadImageMetaData(ImageContainer imageContainer)
        {
            ImageMetaData imageMetaData = null;

            foreach (GenericMetaData metaData in imageContainer.MetaData)
            {
                switch (metaData.GetMetaDataKind())
                {
                    case MetaDataKind.ImageMetaData:
                        {
                            // Deserialization errors here are not caught, so they fail the whole
                            // import, while the two cases below only log and go on.
                            imageMetaData = XmlHelper<ImageMetaData>.DeserializeFromBlob(metaData.StringContent);
                            break;
                        }
                    case MetaDataKind.DataProcessing:
                        {
                            try
                            {
                                this.process.DataProcessingDTO = XmlHelper<DataProcessingDTO>.DeserializeFromBlob(metaData.StringContent);
                            }
                            catch (Exception e)
                            {
                                this.logger.Error("ERR_XML_DESERIALIZING_DATAPROCESSING", e);
                            }
                            break;
                        }
                    case MetaDataKind.ScanData:
                        {
                            try
                            {
                                this.process.ScanDataDTO = XmlHelper<ScanDataDTO>.DeserializeFromBlob(metaData.StringContent);
                                // The timestamp records local time at the moment of parsing, not
                                // the scan time.
                                this.process.ScanDataDTO.Timestamp = DateTime.Now;
                            }
                            catch (Exception e)
                            {
                                this.logger.Error("ERR_XML_DESERIALIZING_SCANDATA", e);
                            }
                            break;
                        }
                }
            }

            // Returns null when the container has no image metadata entry.
            return imageMetaData;
        }
    }
}
