namespace Evvovik.Api.AppServices.Latest.HttpClient.Api
{
    using System = global::System;

    /// <summary>
    /// Device Service API
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface IDevClient
    {
        /// <summary>
        /// Base URL for the client calls.
        /// </summary>
        string BaseUrl { get; set; }

        /// <summary>
        /// Whether to attempt to parse returned response bodies into the correct type.
        /// False will mean return the raw body for all responses.
        /// </summary>
        bool ReadResponseAsString { get; set; }

        /// <summary>
        /// Associate the current Component to a Hardware Set
        /// </summary>
        /// <param name="hardwareSet">
        /// Guid of a Hardware Set to associate to the Hardware Component
        /// </param>
        /// <param name="hardwareComponent">
        /// Guid of a Hardware Component to be unassociated from the Hardware Set
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        System.Threading.Tasks.Task AssociateHardwareSetToComponentAsync(System.Guid hardwareSet, System.Guid hardwareComponent);

        /// <summary>
        /// Associate the current Component to a Hardware Set
        /// </summary>
        /// <param name="hardwareSet">
        /// Guid of a Hardware Set to associate to the Hardware Component
        /// </param>
        /// <param name="hardwareComponent">
        /// Guid of a Hardware Component to be unassociated from the Hardware Set
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        System.Threading.Tasks.Task AssociateHardwareSetToComponentAsync(System.Guid hardwareSet, System.Guid hardwareComponent, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Removes(unassociates) the current Component from a Hardware Set
        /// </summary>
        /// <param name="hardwareSet">
        /// Guid of a Hardware Set to be unassociated from the Hardware Component
        /// </param>
        /// <param name="hardwareComponent">
        /// Guid of a Hardware Component to be unassociated from the Hardware Set
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RemoveHardwareSetToComponentAssociationAsync(System.Guid hardwareSet, System.Guid hardwareComponent);

        /// <summary>
        /// Removes(unassociates) the current Component from a Hardware Set
        /// </summary>
        /// <param name="hardwareSet">
        /// Guid of a Hardware Set to be unassociated from the Hardware Component
        /// </param>
        /// <param name="hardwareComponent">
        /// Guid of a Hardware Component to be unassociated from the Hardware Set
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RemoveHardwareSetToComponentAssociationAsync(System.Guid hardwareSet, System.Guid hardwareComponent, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Update Media to have a valid QualityCheckGuid
        /// </summary>
        /// <param name="rootMedia">
        /// The Guid of the Media to be associated
        /// </param>
        /// <param name="qualityCheckGuid">
        /// The Guid of the Quality Check to be associated
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        System.Threading.Tasks.Task AssociateMediaToQualityCheckAsync(System.Guid rootMedia, System.Guid qualityCheckGuid);

        /// <summary>
        /// Update Media to have a valid QualityCheckGuid
        /// </summary>
        /// <param name="rootMedia">
        /// The Guid of the Media to be associated
        /// </param>
        /// <param name="qualityCheckGuid">
        /// The Guid of the Quality Check to be associated
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        System.Threading.Tasks.Task AssociateMediaToQualityCheckAsync(System.Guid rootMedia, System.Guid qualityCheckGuid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get all quality checks
        /// </summary>
        /// <param name="includeDeleted">
        /// When `true` deleted Quality Checks are returned, the default is `false`.
        /// </param>
        /// <param name="includeInactive">
        /// When `true` inactive Quality Checks are returned, the default is `false`.
        /// </param>
        /// <returns>
        /// All Quality Checks
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.QualityCheckInfo>> GetQualityChecksAllAsync(bool? includeDeleted, bool? includeInactive);

        /// <summary>
        /// Get all quality checks
        /// </summary>
        /// <param name="includeDeleted">
        /// When `true` deleted Quality Checks are returned, the default is `false`.
        /// </param>
        /// <param name="includeInactive">
        /// When `true` inactive Quality Checks are returned, the default is `false`.
        /// </param>
        /// <returns>
        /// All Quality Checks
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.QualityCheckInfo>> GetQualityChecksAllAsync(bool? includeDeleted, bool? includeInactive, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// GET all quality checks that fall within the supplied date range for a standard and/or device
        /// </summary>
        /// <param name="qualityCheckQuery_deviceGuid"></param>
        /// <param name="qualityCheckQuery_hardwareSetGuid"></param>
        /// <param name="qualityCheckQuery_startDate"></param>
        /// <param name="qualityCheckQuery_endDate"></param>
        /// <param name="qualityCheckQuery_interval"></param>
        /// <param name="qualityCheckQuery_pageSize"></param>
        /// The number of Quality Checks to return per page, min value = 1
        /// <param name="qualityCheckQuery_pageOffset"></param>
        /// The pages offset for the GET request, min value = 1
        /// <param name="qualityCheckQuery_sortDescription_sortByField"></param>
        /// The `SortByField` Enumeration String.
        /// <param name="qualityCheckQuery_sortDescription_sortDirection"></param>
        /// A `SortDirection` Enumeration String.
        /// <param name="qualityCheckQuery_standardGuid">
        /// The Standard Guid, it is the `FK` from a Device to it's Composite Device Type
        /// </param>
        /// <param name="qualityCheckQuery_qualityCheckType"></param>
        /// <param name="qualityCheckQuery_includeDeleted">
        /// When `true` deleted Quality Checks are returned, the default is `false`.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.QualityCheckSummary>> GetQualityChecksAsync(System.Guid? qualityCheckQuery_deviceGuid, System.Guid? qualityCheckQuery_hardwareSetGuid, System.DateTimeOffset? qualityCheckQuery_startDate, System.DateTimeOffset? qualityCheckQuery_endDate, int? qualityCheckQuery_interval, int? qualityCheckQuery_pageSize, int? qualityCheckQuery_pageOffset, VelnoLin.Api.DeviceService.V4.Types.Query.SortByField? qualityCheckQuery_sortDescription_sortByField, VelnoLin.Api.DeviceService.V4.Types.Query.SortDirection? qualityCheckQuery_sortDescription_sortDirection, System.Guid? qualityCheckQuery_standardGuid, VelnoLin.Api.DeviceService.V4.Types.Query.QualityCheckType? qualityCheckQuery_qualityCheckType, bool? qualityCheckQuery_includeDeleted);

        /// <summary>
        /// GET all quality checks that fall within the supplied date range for a standard and/or device
        /// </summary>
        /// <param name="qualityCheckQuery_deviceGuid"></param>
        /// <param name="qualityCheckQuery_hardwareSetGuid"></param>
        /// <param name="qualityCheckQuery_startDate"></param>
        /// <param name="qualityCheckQuery_endDate"></param>
        /// <param name="qualityCheckQuery_interval"></param>
        /// <param name="qualityCheckQuery_pageSize"></param>
        /// The number of Quality Checks to return per page, min value = 1
        /// <param name="qualityCheckQuery_pageOffset"></param>
        /// The pages offset for the GET request, min value = 1
        /// <param name="qualityCheckQuery_sortDescription_sortByField"></param>
        /// The `SortByField` Enumeration String.
        /// <param name="qualityCheckQuery_sortDescription_sortDirection"></param>
        /// A `SortDirection` Enumeration String.
        /// <param name="qualityCheckQuery_standardGuid">
        /// The Standard Guid, it is the `FK` from a Device to it's Composite Device Type
        /// </param>
        /// <param name="qualityCheckQuery_qualityCheckType"></param>
        /// <param name="qualityCheckQuery_includeDeleted">
        /// When `true` deleted Quality Checks are returned, the default is `false`.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.QualityCheckSummary>> GetQualityChecksAsync(System.Guid? qualityCheckQuery_deviceGuid, System.Guid? qualityCheckQuery_hardwareSetGuid, System.DateTimeOffset? qualityCheckQuery_startDate, System.DateTimeOffset? qualityCheckQuery_endDate, int? qualityCheckQuery_interval, int? qualityCheckQuery_pageSize, int? qualityCheckQuery_pageOffset, VelnoLin.Api.DeviceService.V4.Types.Query.SortByField? qualityCheckQuery_sortDescription_sortByField, VelnoLin.Api.DeviceService.V4.Types.Query.SortDirection? qualityCheckQuery_sortDescription_sortDirection, System.Guid? qualityCheckQuery_standardGuid, VelnoLin.Api.DeviceService.V4.Types.Query.QualityCheckType? qualityCheckQuery_qualityCheckType, bool? qualityCheckQuery_includeDeleted, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// GET Quality Check by QualityCheck Guid
        /// </summary>
        /// <param name="guid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <returns>
        /// A Quality Check
        /// </returns>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.QualityCheckInfo> TryGetQualityCheckByGuidAsync(System.Guid guid);

        /// <summary>
        /// GET Quality Check by QualityCheck Guid
        /// </summary>
        /// <param name="guid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <returns>
        /// A Quality Check
        /// </returns>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.QualityCheckInfo> TryGetQualityCheckByGuidAsync(System.Guid guid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// POST a new Acceptance Quality Check
        /// </summary>
        /// <returns>
        /// The newly created Quality Check
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.AcceptanceQualityCheckInfo> AddAcceptanceQualityCheckAsync(VelnoLin.Api.DeviceService.V4.Types.NewAcceptanceQualityCheckInfo acceptanceQualityCheck);

        /// <summary>
        /// POST a new Acceptance Quality Check
        /// </summary>
        /// <returns>
        /// The newly created Quality Check
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.AcceptanceQualityCheckInfo> AddAcceptanceQualityCheckAsync(VelnoLin.Api.DeviceService.V4.Types.NewAcceptanceQualityCheckInfo acceptanceQualityCheck, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// GET Acceptance Quality Check by QualityCheck Guid
        /// </summary>
        /// <param name="guid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <returns>
        /// A Quality Check
        /// </returns>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.AcceptanceQualityCheckInfo> TryGetAcceptanceQualityCheckByGuidAsync(System.Guid guid);

        /// <summary>
        /// GET Acceptance Quality Check by QualityCheck Guid
        /// </summary>
        /// <param name="guid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <returns>
        /// A Quality Check
        /// </returns>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.AcceptanceQualityCheckInfo> TryGetAcceptanceQualityCheckByGuidAsync(System.Guid guid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// POST a new Constancy Quality Check
        /// </summary>
        /// <returns>
        /// The newly created Quality Check
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.ConstancyQualityCheckInfo> AddConstancyQualityCheckAsync(VelnoLin.Api.DeviceService.V4.Types.NewConstancyQualityCheckInfo constancyQualityCheck);

        /// <summary>
        /// POST a new Constancy Quality Check
        /// </summary>
        /// <returns>
        /// The newly created Quality Check
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.ConstancyQualityCheckInfo> AddConstancyQualityCheckAsync(VelnoLin.Api.DeviceService.V4.Types.NewConstancyQualityCheckInfo constancyQualityCheck, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// GET Constancy Quality Check by QualityCheck Guid
        /// </summary>
        /// <param name="qualityCheckGuid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <returns>
        /// A Quality Check
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.ConstancyQualityCheckInfo> TryGetConstancyQualityCheckByGuidAsync(System.Guid qualityCheckGuid);

        /// <summary>
        /// GET Constancy Quality Check by QualityCheck Guid
        /// </summary>
        /// <param name="qualityCheckGuid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <returns>
        /// A Quality Check
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.ConstancyQualityCheckInfo> TryGetConstancyQualityCheckByGuidAsync(System.Guid qualityCheckGuid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// DELETE a Quality Check
        /// </summary>
        /// <param name="qualityCheck"></param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteQualityCheckAsync(System.Guid qualityCheck);

        /// <summary>
        /// DELETE a Quality Check
        /// </summary>
        /// <param name="qualityCheck"></param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteQualityCheckAsync(System.Guid qualityCheck, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// UNDELETE a Quality Check
        /// </summary>
        /// <param name="qualityCheck"></param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UnDeleteQualityCheckAsync(System.Guid qualityCheck);

        /// <summary>
        /// UNDELETE a Quality Check
        /// </summary>
        /// <param name="qualityCheck"></param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UnDeleteQualityCheckAsync(System.Guid qualityCheck, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// PATCH a Quality Check
        /// </summary>
        /// <param name="qualityCheckGuid">
        /// The Guid that uniquely identifies the Quality Check
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateQualityCheckAsync(System.Guid qualityCheckGuid, VelnoLin.Api.DeviceService.V4.Types.QualityCheckUpdateRequest qualityCheckUpdateRequest);

        /// <summary>
        /// PATCH a Quality Check
        /// </summary>
        /// <param name="qualityCheckGuid">
        /// The Guid that uniquely identifies the Quality Check
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateQualityCheckAsync(System.Guid qualityCheckGuid, VelnoLin.Api.DeviceService.V4.Types.QualityCheckUpdateRequest qualityCheckUpdateRequest, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get Quality Check Report Data as a JPEG stream
        /// </summary>
        /// <param name="request_qualityCheckGuid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <param name="request_reportDataType">
        /// The type of data to be retrieved
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        System.Threading.Tasks.Task<byte[]> GetQualityCheckReportDataAsync(System.Guid? request_qualityCheckGuid, VelnoLin.Api.DeviceService.V4.Types.ReportDataType? request_reportDataType);

        /// <summary>
        /// Get Quality Check Report Data as a JPEG stream
        /// </summary>
        /// <param name="request_qualityCheckGuid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <param name="request_reportDataType">
        /// The type of data to be retrieved
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        System.Threading.Tasks.Task<byte[]> GetQualityCheckReportDataAsync(System.Guid? request_qualityCheckGuid, VelnoLin.Api.DeviceService.V4.Types.ReportDataType? request_reportDataType, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Save Quality Check Report Data
        /// </summary>
        /// <param name="request_qualityCheckGuid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <param name="request_reportDataType">
        /// The type of data to be retrieved
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SaveQualityCheckReportDataAsync(System.Guid? request_qualityCheckGuid, VelnoLin.Api.DeviceService.V4.Types.ReportDataType? request_reportDataType, System.IO.Stream content);

        /// <summary>
        /// Save Quality Check Report Data
        /// </summary>
        /// <param name="request_qualityCheckGuid">
        /// The Quality Check Guid, it is the unique identifier for a Quality Check.
        /// </param>
        /// <param name="request_reportDataType">
        /// The type of data to be retrieved
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SaveQualityCheckReportDataAsync(System.Guid? request_qualityCheckGuid, VelnoLin.Api.DeviceService.V4.Types.ReportDataType? request_reportDataType, System.IO.Stream content, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// GET Device by DeviceIdentifier
        /// </summary>
        /// <param name="deviceUid">
        /// The Device uid identifier of a device, the manufacturers UID.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.DeviceInfo> TryGetDeviceByUidAsync(string deviceUid);

        /// <summary>
        /// GET Device by DeviceIdentifier
        /// </summary>
        /// <param name="deviceUid">
        /// The Device uid identifier of a device, the manufacturers UID.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.DeviceInfo> TryGetDeviceByUidAsync(string deviceUid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// GET Device by DeviceGuid
        /// </summary>
        /// <param name="deviceGuid">
        /// The Device Guid, it is the unique identifier for a Device.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.DeviceInfo> TryGetDeviceByGuidAsync(System.Guid deviceGuid);

        /// <summary>
        /// GET Device by DeviceGuid
        /// </summary>
        /// <param name="deviceGuid">
        /// The Device Guid, it is the unique identifier for a Device.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.DeviceInfo> TryGetDeviceByGuidAsync(System.Guid deviceGuid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// GET All devices
        /// </summary>
        /// <param name="deviceTypeFilter">
        /// The Device Type(s) to retrieve in the response.
        /// </param>
        /// <param name="includeDeleted">
        /// Determines if Devices that have been deleted should be included in the response, the default is `false`.
        /// </param>
        /// <param name="includeInactive">
        /// Determines if Devices that are inactive should be included in the response, the default is `false`.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.DeviceInfo>> GetDevicesAsync(string deviceTypeFilter, bool? includeDeleted, bool? includeInactive);

        /// <summary>
        /// GET All devices
        /// </summary>
        /// <param name="deviceTypeFilter">
        /// The Device Type(s) to retrieve in the response.
        /// </param>
        /// <param name="includeDeleted">
        /// Determines if Devices that have been deleted should be included in the response, the default is `false`.
        /// </param>
        /// <param name="includeInactive">
        /// Determines if Devices that are inactive should be included in the response, the default is `false`.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.DeviceInfo>> GetDevicesAsync(string deviceTypeFilter, bool? includeDeleted, bool? includeInactive, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// POST a new device
        /// </summary>
        /// <returns>
        /// The newly created Device
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.DeviceInfo> AddDeviceAsync(VelnoLin.Api.DeviceService.V4.Types.NewDeviceInfo device);

        /// <summary>
        /// POST a new device
        /// </summary>
        /// <returns>
        /// The newly created Device
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.DeviceInfo> AddDeviceAsync(VelnoLin.Api.DeviceService.V4.Types.NewDeviceInfo device, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// UPDATE Device
        /// </summary>
        /// <param name="deviceUid">
        /// The Device uid identifier of a device, the manufacturers UID.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateDeviceAsync(string deviceUid, VelnoLin.Api.DeviceService.V4.Types.UpdateDeviceInfo updateDeviceInfo);

        /// <summary>
        /// UPDATE Device
        /// </summary>
        /// <param name="deviceUid">
        /// The Device uid identifier of a device, the manufacturers UID.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateDeviceAsync(string deviceUid, VelnoLin.Api.DeviceService.V4.Types.UpdateDeviceInfo updateDeviceInfo, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Delete a device
        /// </summary>
        /// <param name="deviceGuid">
        /// The Device Guid, it is the unique identifier for a Device.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteDeviceAsync(System.Guid deviceGuid);

        /// <summary>
        /// Delete a device
        /// </summary>
        /// <param name="deviceGuid">
        /// The Device Guid, it is the unique identifier for a Device.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteDeviceAsync(System.Guid deviceGuid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Undelete a device
        /// </summary>
        /// <param name="deviceGuid">
        /// The Device Guid, it is the unique identifier for a Device.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UndeleteDeviceAsync(System.Guid deviceGuid);

        /// <summary>
        /// Undelete a device
        /// </summary>
        /// <param name="deviceGuid">
        /// The Device Guid, it is the unique identifier for a Device.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UndeleteDeviceAsync(System.Guid deviceGuid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// PUT a Device Active State
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateDeviceActiveStateAsync(VelnoLin.Api.DeviceService.V4.Types.UpdateDeviceActiveStateRequest updateDeviceInfo);

        /// <summary>
        /// PUT a Device Active State
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateDeviceActiveStateAsync(VelnoLin.Api.DeviceService.V4.Types.UpdateDeviceActiveStateRequest updateDeviceInfo, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Retrieves all hardware components
        /// </summary>
        /// <param name="includeDeleted">
        /// When `true` deleted Hardware Components are returned, the default is `false`.
        /// </param>
        /// <param name="includeInactive">
        /// When `true` inactive Hardware Components are returned, the default is `false`.
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.HardwareComponentInfo>> GetHardwareComponentsAsync(bool? includeDeleted, bool? includeInactive);

        /// <summary>
        /// Retrieves all hardware components
        /// </summary>
        /// <param name="includeDeleted">
        /// When `true` deleted Hardware Components are returned, the default is `false`.
        /// </param>
        /// <param name="includeInactive">
        /// When `true` inactive Hardware Components are returned, the default is `false`.
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.HardwareComponentInfo>> GetHardwareComponentsAsync(bool? includeDeleted, bool? includeInactive, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// POST a new hardware component
        /// </summary>
        /// <returns>
        /// The newly created Hardware Component
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.HardwareComponentInfo> AddHardwareComponentAsync(VelnoLin.Api.DeviceService.V4.Types.NewHardwareComponentInfo hardwareComponent);

        /// <summary>
        /// POST a new hardware component
        /// </summary>
        /// <returns>
        /// The newly created Hardware Component
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.HardwareComponentInfo> AddHardwareComponentAsync(VelnoLin.Api.DeviceService.V4.Types.NewHardwareComponentInfo hardwareComponent, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Retrieves hardware components
        /// </summary>
        /// <param name="serialNumber">
        /// Serial number of the manufacturer
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.HardwareComponentInfo>> GetHardwareComponentsBySerialNumberAsync(string serialNumber);

        /// <summary>
        /// Retrieves hardware components
        /// </summary>
        /// <param name="serialNumber">
        /// Serial number of the manufacturer
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.HardwareComponentInfo>> GetHardwareComponentsBySerialNumberAsync(string serialNumber, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Retrieves hardware component
        /// </summary>
        /// <param name="name">
        /// Hardware components name
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.HardwareComponentInfo> TryGetHardwareComponentByNameAsync(string name);

        /// <summary>
        /// Retrieves hardware component
        /// </summary>
        /// <param name="name">
        /// Hardware components name
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.HardwareComponentInfo> TryGetHardwareComponentByNameAsync(string name, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Updates a hardware component
        /// </summary>
        /// <param name="hardwareComponent">
        /// Guid of a hardware component
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateHardwareComponentAsync(System.Guid hardwareComponent, VelnoLin.Api.DeviceService.V4.Types.UpdateHardwareComponentInfo hardwareComponentInfo);

        /// <summary>
        /// Updates a hardware component
        /// </summary>
        /// <param name="hardwareComponent">
        /// Guid of a hardware component
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateHardwareComponentAsync(System.Guid hardwareComponent, VelnoLin.Api.DeviceService.V4.Types.UpdateHardwareComponentInfo hardwareComponentInfo, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Deletes a hardware component
        /// </summary>
        /// <param name="hardwareComponent">
        /// Guid of the hardware component to be removed
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteHardwareComponentAsync(System.Guid hardwareComponent);

        /// <summary>
        /// Deletes a hardware component
        /// </summary>
        /// <param name="hardwareComponent">
        /// Guid of the hardware component to be removed
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteHardwareComponentAsync(System.Guid hardwareComponent, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Undeletes a hardware component
        /// </summary>
        /// <param name="hardwareComponent">
        /// Guid of the hardware component to be restored
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UnDeleteHardwareComponentAsync(System.Guid hardwareComponent);

        /// <summary>
        /// Undeletes a hardware component
        /// </summary>
        /// <param name="hardwareComponent">
        /// Guid of the hardware component to be restored
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UnDeleteHardwareComponentAsync(System.Guid hardwareComponent, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Retrieve hardware sets endpoint
        /// </summary>
        /// <param name="includeDeleted">
        /// When `true` deleted Hardware Component(s) will be returned, the default is `false`.
        /// </param>
        /// <param name="includeInactive">
        /// When `true` inactive Hardware Component(s) will be returned, the default is `false`.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.HardwareSetInfo>> GetHardwareSetsAsync(bool? includeDeleted, bool? includeInactive);

        /// <summary>
        /// Retrieve hardware sets endpoint
        /// </summary>
        /// <param name="includeDeleted">
        /// When `true` deleted Hardware Component(s) will be returned, the default is `false`.
        /// </param>
        /// <param name="includeInactive">
        /// When `true` inactive Hardware Component(s) will be returned, the default is `false`.
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VelnoLin.Api.DeviceService.V4.Types.HardwareSetInfo>> GetHardwareSetsAsync(bool? includeDeleted, bool? includeInactive, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// POST a new Hardware Set
        /// </summary>
        /// <returns>
        /// The newly created Hardware Set
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.HardwareSetInfo> AddHardwareSetAsync(VelnoLin.Api.DeviceService.V4.Types.NewHardwareSetInfo hardwareSet);

        /// <summary>
        /// POST a new Hardware Set
        /// </summary>
        /// <returns>
        /// The newly created Hardware Set
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.HardwareSetInfo> AddHardwareSetAsync(VelnoLin.Api.DeviceService.V4.Types.NewHardwareSetInfo hardwareSet, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Update a Hardware Set
        /// </summary>
        /// <param name="hardwareSetGuid">
        /// A Hardware Set Guid
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateHardwareSetAsync(System.Guid hardwareSetGuid, VelnoLin.Api.DeviceService.V4.Types.UpdateHardwareSetInfo hardwareSetInfo);

        /// <summary>
        /// Update a Hardware Set
        /// </summary>
        /// <param name="hardwareSetGuid">
        /// A Hardware Set Guid
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateHardwareSetAsync(System.Guid hardwareSetGuid, VelnoLin.Api.DeviceService.V4.Types.UpdateHardwareSetInfo hardwareSetInfo, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Delete a Hardware Set
        /// </summary>
        /// <param name="hardwareSet">
        /// Guid of a Hardware Set
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteHardwareSetAsync(System.Guid hardwareSet);

        /// <summary>
        /// Delete a Hardware Set
        /// </summary>
        /// <param name="hardwareSet">
        /// Guid of a Hardware Set
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteHardwareSetAsync(System.Guid hardwareSet, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Undelete a Hardware Set
        /// </summary>
        /// <param name="hardwareSet">
        /// Guid of a Hardware Set
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UndeleteHardwareSetAsync(System.Guid hardwareSet);

        /// <summary>
        /// Undelete a Hardware Set
        /// </summary>
        /// <param name="hardwareSet">
        /// Guid of a Hardware Set
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UndeleteHardwareSetAsync(System.Guid hardwareSet, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get Hardware Set By Uid
        /// </summary>
        /// <param name="hardwareSetUid">
        /// A hardware set's UID
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.HardwareSetInfo> TryGetHardwareSetByUIdAsync(string hardwareSetUid);

        /// <summary>
        /// Get Hardware Set By Uid
        /// </summary>
        /// <param name="hardwareSetUid">
        /// A hardware set's UID
        /// </param>
        /// <returns>
        /// Success
        /// </returns>
        System.Threading.Tasks.Task<VelnoLin.Api.DeviceService.V4.Types.HardwareSetInfo> TryGetHardwareSetByUIdAsync(string hardwareSetUid, System.Threading.CancellationToken cancellationToken);
    }
}
