namespace Evvovik.Acquisition.Common.Defines.Order
{
    using System;

    /// <summary>
    /// Each value is a string identifier for the kind of result an order returns. Because these are
    /// const fields, the string is copied into every assembly that uses it when that assembly is
    /// compiled, so changing a value means rebuilding all callers or they keep the old text.
    /// Several values differ from their field names (CALIBDATALIST_RESULT is "GetCalibDataInfo",
    /// GENERIC_QUALITY_CHECK_PACKAGES_RESULT is "DataContainerPackages"), so never derive a value
    /// from a field name. Only the string value counts when results are matched, so editing an
    /// existing value changes which results match it even though the field name stays the same. Add
    /// new types as new fields rather than reusing an old value.
    /// </summary>
    [Serializable]
    public static class OrderResultTypes
    {
        /// <summary>
        ///     the no result type
        /// </summary>
        public const string NONE = "None";

        /// <summary>
        ///     the service image
        /// </summary>
        public const string SERVICE_IMAGE = "ServiceImage";

        /// <summary>
        ///     the device program result type
        /// </summary>
        public const string DEVICE_PROGRAM = "DeviceProgram";

        /// <summary>
        ///     SwUpdate result type
        /// </summary>
        public const string SWUPDATE_RESULT = "SwUpdateResult";

        /// <summary>
        ///     GetDeviceState result type
        /// </summary>
        public const string GETDEVICESTATE_RESULT = "GetDeviceStateResult";

        /// <summary>
        ///     GetDeviceStateList result type
        /// </summary>
        public const string GETDEVICESTATELIST_RESULT = "GetDeviceStateListResult";

        /// <summary>
        ///     Last image detail result type
        /// </summary>
        public const string GETLASTIMAGEDETAILS_RESULT = "GetLastImageDetailsResult";

        /// <summary>
        ///     EoAdjustData result type
        /// </summary>
        public const string EOADJUSTDATA_RESULT = "EoAdjustDataResult";

        /// <summary>
        ///     NetworkInfo result type
        /// </summary>
        public const string NETWORKINFO_RESULT = "NetworkInfoResult";

        /// <summary>
        ///     NetworkInfo list result type
        /// </summary>
        public const string NETWORKINFOLIST_RESULT = "NetworkInfoListResult";

        /// <summary>
        ///     GetDeviceList result type
        /// </summary>
        public const string GETDEVICELIST_RESULT = "GetDeviceListResult";

        /// <summary>
        ///     GetDevice result type
        /// </summary>
        public const string GETDEVICE_RESULT = "GetDeviceResult";

        /// <summary>
        ///     DeviceInfo result type
        /// </summary>
        public const string DEVICEINFO_RESULT = "DeviceInfoResult";

        /// <summary>
        ///     the acquisition server list result type
        /// </summary>
        public const string GETACQUISITIONSERVERLIST_RESULT = "GetAcquisitionServerListResult";

        /// <summary>
        ///     the QualityCheckData result type
        /// </summary>
        public const string QUALITYCHECKDATA_RESULT = "QualityCheckDataResult";

        /// <summary>
        ///     the AcceptanceData result type
        /// </summary>
        public const string ACCEPTANCEDATA_RESULT = "AcceptanceDataResult";

        /// <summary>
        ///     the ReportData result type
        /// </summary>
        public const string REPORTDATA_RESULT = "ReportDataResult";

        /// <summary>
        ///     the CalibDataInfo result type
        /// </summary>
        public const string CALIBDATALIST_RESULT = "GetCalibDataInfo";

        /// <summary>
        ///     the ADJUSTCALIBDATAInfo result type
        /// </summary>
        public const string ADJUSTCALIBDATALIST_RESULT = "GetAdjustCalibDataInfo";

        /// <summary>
        ///     the CalibTypesInfo result type
        /// </summary>
        public const string CALIBTYPESLIST_RESULT = "GetCalibTypesInfo";

        /// <summary>
        ///     the AdjustCalibDate result type
        /// </summary>
        public const string ADJUSTCALIBDATE_RESULT = "GetAdjustCalibDate";

        /// <summary>
        ///     the QualityCheckEvvovik3DRecoResult result type
        /// </summary>
        public const string QUALITYCHECKSIRONA3DRECO_RESULT = "QualityCheckEvvovik3DRecoResult";

        /// <summary>
        ///     the QualityCheckDIN68161Reco result type
        /// </summary>
        public const string QUALITYCHECKDIN68161RECO_RESULT = "QualityCheckDIN68161RecoResult";

        /// <summary>
        ///     the ImageContainer result type
        /// </summary>
        public const string IMAGE_CONTAINER = "ImageContainer";

        /// <summary>
        ///     the GetDataContainers result type
        /// </summary>
        public const string GETDATACONTAINERS_RESULT = "GetDataContainersResult";

        /// <summary>
        ///     the GetSensorInfo result type
        /// </summary>
        public const string GETSENSORINFOLIST_RESULT = "GetSensorInfoListResult";

        /// <summary>
        /// The get report list result type
        /// </summary>
        public const string GETREPORTLIST_RESULT = "GetReportList";

        /// <summary>
        /// The save quality check result type
        /// </summary>
        public const string SAVEQUALITYCHECK_RESULT = "SaveQualityCheck";

        /// <summary>
        ///     SwUpdate protocol result type
        /// </summary>
        public const string SWUPDATEPROTOCOL_RESULT = "SwUpdateProtocol";

        /// <summary>
        /// The Data Container result type
        /// </summary>
        public const string DATACONTAINER_RESULT = "DataContainer";

        /// <summary>
        /// The GenericQualityCheck Packages result  type
        /// </summary>
        public const string GENERIC_QUALITY_CHECK_PACKAGES_RESULT = "DataContainerPackages";

        /// <summary>
        /// The Exposure result type
        /// </summary>
        public const string EXPOSURE_RESULT = "ExposureResult";

        /// <summary>
        /// The Calib backup result type
        /// </summary>
        public const string CALIB_BACKUP_RESULT = "CalibBackupResult";

        /// <summary>
        /// The patient result type
        /// </summary>
        public const string PATIENT_RESULT = "PatientResult";

        /// <summary>
        /// The info message result type
        /// </summary>
        public const string INFO_MESSAGE_RESULT = "InfoMessageResult";

        /// <summary>
        /// The get configuration result type
        /// </summary>
        public const string GET_CONFIGDATA_RESULT = "GetConfigDataResult";

        /// <summary>
        /// The set configuration result type
        /// </summary>
        public const string SET_CONFIGDATA_RESULT = "SetConfigDataResult";

        /// <summary>
        /// The get datamemory result type
        /// </summary>
        public const string GET_DATAMEMORY_RESULT = "GetDataMemoryResult";

        /// <summary>
        /// The set datamemory result type
        /// </summary>
        public const string SET_DATAMEMORY_RESULT = "SetDataMemoryResult";

        /// <summary>
        /// The device control result type
        /// </summary>
        public const string DEVICE_CONTROL_RESULT = "DeviceControlResult";

        /// <summary>
        /// The completed order result type
        /// </summary>
        public const string COMPLETED_ORDER_RESULT = "CompletedOrder";

        /// <summary>
        /// The backend request result type
        /// </summary>
        public const string BACKEND_REQUEST_RESULT = "BackendRequestResult";

        /// <summary>
        /// The Acquisition Server Properties result type
        /// </summary>
        public const string ACQUISITION_PROPERTIES_RESULT = "AcquisitionPropertiesResult";

        /// <summary>
        /// The facilitiy infos result type
        /// </summary>
        public const string FACILITY_INFO_RESULT = "FacilityInfos";

        /// <summary>
        /// The acquisition report result type
        /// </summary>
        public const string ACQUISITION_REPORT_RESULT = "AcquisitionReportResult";

        /// <summary>
        /// The acquisition report service result type
        /// </summary>
        public const string ACQUISITION_REPORT_SERVICE_RESULT = "AcquisitionReportServiceResult";

        /// <summary>
        /// The Acquisition report service result type
        /// </summary>
        public const string ACQUISITION_SERVER_CONFIG_RESULT = "AcquisitionReportServiceResult";
    }
}
