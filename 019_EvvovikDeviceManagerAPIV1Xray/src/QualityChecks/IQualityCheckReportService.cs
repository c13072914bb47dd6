using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.API.V1.Xray.Types.Media;
using MediaInfo = Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService.MediaInfo;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityChecks
{
    /// <summary>
    /// The ReportService has enabled CRUD operations for QualityChecks.
    ///
    /// For now there is a separate service in the uServer for Acceptance- and ConstancyQualityChecks.
    /// This edge-case has tho be reviewed once the new DeviceManager architecture is available.
    ///
    /// - Acceptance QC:
    ///     - Contains one image, used for the acceptance test of the sensor.
    ///     - Normal QualityCheck (creation, updating, deleting, undeleting)
    ///
    /// - Constancy QC:
    ///     - Depending on the QC standard, can contain multiple images.
    ///     - Requires references to a
    ///         1. HardwareSetId
    ///         2. AcceptanceQualityCheckId
    ///         3. DetectorUid
    /// </summary>
    public interface IQualityCheckReportService
    {
        /// <summary>
        /// Gets a list of available quality checks.
        /// </summary>
        /// <param name="includeDeleted"></param>
        /// <param name="deviceId"></param>
        /// <param name="hardwareSetId"></param>
        /// <param name="startDate">
        /// Optional. Inclusive start of returned entries.
        /// </param>
        /// <param name="endDate">
        /// Optional Exclusive end of returned entries.
        /// </param>
        /// <param name="interval">
        /// If set, the lower bound of the returned entries ist exclusive. 
        /// E.g. if start="2018-05-21", end="2018-06-05" and interval = 30 this means:
        /// return all entries which are stored between "2018-05-21" and "2018-06-05" and in
        /// between 31 and 39 days between the 05-05-2018 and the end date "2018-06-05".
        /// </param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortByField"></param>
        /// <param name="sortDirection"></param>
        /// <param name="standardType"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        Task<IEnumerable<QualityCheckSummary>> GetQualityChecksAsync(
            bool? includeDeleted = null,
            Guid? deviceId = null,
            Guid? hardwareSetId = null,
            DateTime? startDate = null,
            DateTime? endDate = null,
            int? interval = null,
            int? pageSize = null,
            int? pageIndex = null,
            SortByField? sortByField = null,
            SortDirection? sortDirection = null,
            Guid? standardType = null,
            QualityCheckType? type = null,
            bool? onlyCheckLeaveOvers = null,
            bool? returnTotalResultCount = null);
        
        /// <summary>
        /// Deletes a quality check. Stores the quality check in the object store and retains its Guid.
        /// </summary>
        /// <param name="qualityCheckGuid"></param>
        /// <returns></returns>
        Task DeleteQualityCheckAsync(Guid qualityCheckGuid);

        /// <summary>
        /// Undeletes a quality check. Removes the quality check from the object store.
        /// </summary>
        /// <param name="qualityCheckGuid"></param>
        /// <returns></returns>
        Task UndeleteQualityCheckAsync(Guid qualityCheckGuid);

        /// <summary>
        /// Gets a quality check by its Guid attribute.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        Task<QualityCheckInfo> GetQualityCheckByGuidAsync(Guid guid);

        /// <summary>
        /// Gets all AcceptanceQualityChecks for a given device by its Guid
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <returns></returns>
        Task<IEnumerable<AcceptanceQualityCheckInfo>> GetAcceptanceQualityChecksByDeviceAsync(Guid deviceGuid);

        /// <summary>
        /// Gets a constancy quality check by its Guid.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        Task<ConstancyQualityCheckInfo> GetConstancyQualityCheckByGuidAsync(Guid guid);

        /// <summary>
        /// Gets an acceptance quality check by its Guid.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        Task<AcceptanceQualityCheckInfo> GetAcceptanceQualityCheckByGuidAsync(Guid guid);
        
        /// <summary>
        /// Adds an AcceptanceQualityCheck
        /// </summary>
        /// <param name="acceptanceQualityCheck"></param>
        /// <returns></returns>
        Task<AcceptanceQualityCheckInfo> AddAcceptanceQualityCheckAsync(NewAcceptanceQualityCheckInfo acceptanceQualityCheck);

        /// <summary>
        /// Adds a ConstancyQualityCheck
        /// </summary>
        /// <param name="constancyQualityCheck"></param>
        /// <returns></returns>
        Task<ConstancyQualityCheckInfo> AddConstancyQualityCheckAsync(NewConstancyQualityCheckInfo constancyQualityCheck);
        
        /// <summary>
        /// Updates a QualityCheck
        /// </summary>
        /// <param name="qualityCheck"></param>
        /// <returns></returns>
        Task UpdateQualityCheckAsync(AcceptanceQualityCheckInfo qualityCheck);

        /// <summary>
        /// Updates a QualityCheck
        /// </summary>
        /// <param name="qualityCheck"></param>
        /// <returns></returns>
        Task UpdateQualityCheckAsync(ConstancyQualityCheckInfo qualityCheck);

        /// <summary>
        /// Stores a quality check image.
        /// </summary>
        /// <param name="qualityCheckId"></param>
        /// <param name="imageInfo">The raw image to be stored to the Media Object Store.</param>
        /// <param name="stream"></param>
        /// <returns></returns>
        Task<RasterImageAcquiredInfo> StoreQualityCheckImageAsync(
                Guid qualityCheckId,
                RasterImageAcquisitionInfo imageInfo,
                Stream stream);

        /// <summary>
        /// Gets a list of stored media infos for a quality check.
        /// </summary>
        /// <param name="qualityCheckId"></param>
        /// <returns></returns>
        Task<IEnumerable<MediaInfo>> GetQualityCheckMediaInfoAsync(Guid qualityCheckId);

        /// <summary>
        /// Gets an image of a quality check in the specified format.
        /// </summary>
        /// <param name="imageId"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        Task<Stream> GetQualityCheckImageAsync(Guid imageId, MediaFormat format);

        /// <summary>
        /// Gets an image of a quality check in the specified format.
        /// </summary>
        /// <param name="imageId"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        Task<byte[]> GetQualityCheckImageBytesAsync(Guid imageId, MediaFormat format);
        
        /// <summary>
        /// Gets the associated acquisition info.
        /// </summary>
        /// <param name="imageId"></param>
        /// <returns></returns>
        Task<AccumulatedAcquisitionInfo> GetQualityCheckAcquisitionInfoAsync(Guid imageId);

        /// <summary>
        /// Stores the quality check resultdata.
        /// </summary>
        /// <param name="qualityCheckId"></param>
        /// <param name="resultData"></param>
        /// <returns></returns>
        Task StoreQualityCheckResultdataAsync(Guid qualityCheckId, Stream resultData);

        /// <summary>
        /// Gets the quality check resultdata.
        /// </summary>
        /// <param name="qualityCheckId"></param>
        /// <returns></returns>
        Task<Stream> GetQualityCheckResultdataAsync(Guid qualityCheckId);

        /// <summary>
        /// Stores the quality check resultdata
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="qualityCheckId"></param>
        /// <param name="resultData"></param>
        /// <returns></returns>
        Task StoreQualityCheckResultDataAsync<T>(Guid qualityCheckId, T resultData);

        /// <summary>
        /// Gets the quality check resultdata
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="qualityCheckId"></param>
        /// <returns></returns>
        Task<T> GetQualityCheckResultDataAsync<T>(Guid qualityCheckId);

        /// <summary>
        /// Gets the practice address.
        /// </summary>
        /// <returns>The address.</returns>
        Task<string> GetPracticeAddressAsync();

        /// <summary>
        /// Creates a report for a quality check.
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        [Obsolete("Use IPdfCreator.CreatePdfAsync(FrameworkElement reportElement) to prevent UI freezes while generating PDF document.")]
        Stream CreateQualityCheckReport(FrameworkElement report);

        /// <summary>
        /// Tries to extract an FrameworkElement out of a PDF stream.
        /// </summary>
        /// <param name="pdfStream">A stream containing a PDF document.</param>
        /// <param name="reportView">
        /// Output variable. An FrameworkElement that was extracted out of the PDF document.
        /// In case the FrameworkElement could not successfully be extracted this parameter is null.
        /// </param>
        /// <returns>True in case the contents of the PDF documents where successfully used to create an FrameworkElement.<br/>False otherwise.</returns>
        bool TryExtractReportView(Stream pdfStream, out FrameworkElement reportView);
        
        /// <summary>
        /// Gets the report for a quality check as a PDF document.
        /// </summary>
        /// <param name="qualityCheckId"></param>
        /// <returns></returns>
        Task<Stream> GetQualityCheckReportAsync(Guid qualityCheckId);

        /// <summary>
        /// Gets the report for a quality check as a byte array representing a PDF document.
        /// </summary>
        /// <param name="qualityCheckId"></param>
        /// <returns>Byte array representing a PDF document.</returns>
        Task<byte[]> GetQualityCheckReportBytesAsync(Guid qualityCheckId);

        /// <summary>
        /// Stores the report for a quality check.
        /// </summary>
        /// <param name="qualityCheckId"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        Task StoreQualityCheckReportAsync(Guid qualityCheckId, Stream stream);
    }
}
