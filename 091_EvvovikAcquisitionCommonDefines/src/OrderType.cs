/*
 * Serializable order type codes with explicit values that mix decimal and hex literals. The hex
 * values continue the decimal runs, so the values keep ascending, with gaps between runs.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;

    [Serializable]
    public enum OrderType
    {
        StandardExposure = 0,
        DeviceCommand = 1,
        /// <summary>
        /// Using an Obsolete member still compiles, with a warning, and the values 2 and 3 stay
        /// taken by these names.
        /// </summary>
        [Obsolete]
        StartMultiOrder = 2,
        [Obsolete]
        StopMultiOrder = 3,
        StandardExposureWithPreselection = 4,
        /// <summary>
        /// Rescue2 is 10 and Rescue1 is 17, so numeric order differs from name order.
        /// </summary>
        Rescue2 = 10,
        GetDeviceState = 11,
        EOAdjustData = 12,
        EOAdjustExposure = 13,
        UploadEOCalibData = 14,
        DeleteEOCalibData = 15,
        GetEOCalibDataInfo = 16,
        Rescue1 = 17,
        GetLastImageDetails = 18,
        ServiceExposure = 30,
        /// <summary>
        /// 0x1F to 0x27 are 31 to 39, which follow directly after ServiceExposure at 30.
        /// </summary>
        StartService = 0x1F,
        StopService = 0x20,
        ServiceCommand = 0x21,
        SWUpdate = 0x22,
        GetDevice = 0x23,
        GetDeviceList = 0x24,
        AddDevice = 0x25,
        DeleteDevice = 0x26,
        DeviceConfig = 0x27,
        AjatCalibration = 40,
        CalibrationExposure = 0x29,
        GetAdjustCalibDate = 0x2a,
        /// <summary>
        /// 0x2d is 45, and the values 43, 44 and 48 have no member.
        /// </summary>
        GetAcquisitionServerList = 0x2d,
        GetReportList = 0x2e,
        GetReport = 0x2f,
        AcceptanceExposure = 0x31,
        StopBootservice = 0x35,
        GetDataContainers = 60,
        GetSensorInfoList = 70,
        SetSensorInfo = 0x47,
        GetDiagnosticData = 80,
        ConnectDevice = 90,
        DisconnectDevice = 0x5b,
        SecureStartService = 0x5c,
        /// <summary>
        /// 0x63 is 99, and 0x65 to 0x75 are 101 to 117, so the values 99 through 117 run without a
        /// gap.
        /// </summary>
        Simulation = 0x63,
        Import = 100,
        StopAcquisition = 0x65,
        RestartServer = 0x66,
        RestartService = 0x67,
        StartBootservice = 0x68,
        CalibBackup = 0x69,
        GetPatient = 0x6a,
        CompleteOrder = 0x6b,
        BackendRequest = 0x6c,
        GetFacilityInfo = 0x6d,
        GenericQualityCheckExposure = 110,
        GetAcquisitionReport = 0x6f,
        GetAcquisitionReportService = 0x70,
        [Obsolete]
        GetDeviceStateService = 0x71,
        GetConfiguration = 0x72,
        SetConfiguration = 0x73,
        [Obsolete]
        EndSession = 0x74,
        AutomaticSearch = 0x75
    }
}
