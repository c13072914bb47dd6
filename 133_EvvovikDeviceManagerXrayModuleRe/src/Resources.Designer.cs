namespace Evvovik.DeviceManager.XrayModule.Resources.Properties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string AcceptanceTest
        {
            get
            {
                return ResourceManager.GetString("AcceptanceTest", resourceCulture);
            }
        }

        public static string AcceptanceTestImage
        {
            get
            {
                return ResourceManager.GetString("AcceptanceTestImage", resourceCulture);
            }
        }

        public static string AddAllItemsToExport
        {
            get
            {
                return ResourceManager.GetString("AddAllItemsToExport", resourceCulture);
            }
        }

        public static string AdditionalExposure
        {
            get
            {
                return ResourceManager.GetString("AdditionalExposure", resourceCulture);
            }
        }

        public static string AddSelectedItemsToExport
        {
            get
            {
                return ResourceManager.GetString("AddSelectedItemsToExport", resourceCulture);
            }
        }

        public static string CheckQualityChecksOnStartup
        {
            get
            {
                return ResourceManager.GetString("CheckQualityChecksOnStartup", resourceCulture);
            }
        }

        public static string Comment
        {
            get
            {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }

        public static string ConnectionError
        {
            get
            {
                return ResourceManager.GetString("ConnectionError", resourceCulture);
            }
        }

        public static string ConstancyOverview_IntervalTooltip
        {
            get
            {
                return ResourceManager.GetString("ConstancyOverview_IntervalTooltip", resourceCulture);
            }
        }

        public static string ConstancyOverview_Tooltip_LastExecution
        {
            get
            {
                return ResourceManager.GetString("ConstancyOverview_Tooltip_LastExecution", resourceCulture);
            }
        }

        public static string ConstancyOverview_Tooltip_NoExecution
        {
            get
            {
                return ResourceManager.GetString("ConstancyOverview_Tooltip_NoExecution", resourceCulture);
            }
        }

        public static string ConstancyTest
        {
            get
            {
                return ResourceManager.GetString("ConstancyTest", resourceCulture);
            }
        }

        public static string ConstancyTestDescription
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestDescription", resourceCulture);
            }
        }

        public static string ConstancyTestImage
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestImage", resourceCulture);
            }
        }

        public static string ConstancyTestIntervalAnnually
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestIntervalAnnually", resourceCulture);
            }
        }

        public static string ConstancyTestIntervalMonthly
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestIntervalMonthly", resourceCulture);
            }
        }

        public static string ConstancyTestOverview_ConstancyTestRequired
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestOverview_ConstancyTestRequired", resourceCulture);
            }
        }

        public static string ConstancyTestOverview_Empty_Description
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestOverview_Empty_Description", resourceCulture);
            }
        }

        public static string ConstancyTestOverview_Empty_Title
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestOverview_Empty_Title", resourceCulture);
            }
        }

        public static string ConstancyTestOverview_Error_Message
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestOverview_Error_Message", resourceCulture);
            }
        }

        public static string ConstancyTestOverview_Filter_NoResults_Description
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestOverview_Filter_NoResults_Description", resourceCulture);
            }
        }

        public static string ConstancyTestOverview_Filter_NoResults_Title
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestOverview_Filter_NoResults_Title", resourceCulture);
            }
        }

        public static string ConstancyTestOverview_Loading_Message
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestOverview_Loading_Message", resourceCulture);
            }
        }

        public static string ConstancyTestOverview_Never
        {
            get
            {
                return ResourceManager.GetString("ConstancyTestOverview_Never", resourceCulture);
            }
        }

        public static string ConstancyTests_ShowOnlyOverdue_Description
        {
            get
            {
                return ResourceManager.GetString("ConstancyTests_ShowOnlyOverdue_Description", resourceCulture);
            }
        }

        public static string DateRangeCustom
        {
            get
            {
                return ResourceManager.GetString("DateRangeCustom", resourceCulture);
            }
        }

        public static string DateRangeLast30Days
        {
            get
            {
                return ResourceManager.GetString("DateRangeLast30Days", resourceCulture);
            }
        }

        public static string DateRangeLastSixMonths
        {
            get
            {
                return ResourceManager.GetString("DateRangeLastSixMonths", resourceCulture);
            }
        }

        public static string DateRangeLastTenYears
        {
            get
            {
                return ResourceManager.GetString("DateRangeLastTenYears", resourceCulture);
            }
        }

        public static string DateRangeLastThreeYears
        {
            get
            {
                return ResourceManager.GetString("DateRangeLastThreeYears", resourceCulture);
            }
        }

        public static string DateRangeLastYear
        {
            get
            {
                return ResourceManager.GetString("DateRangeLastYear", resourceCulture);
            }
        }

        public static string DateRangePresets
        {
            get
            {
                return ResourceManager.GetString("DateRangePresets", resourceCulture);
            }
        }

        public static string DateRangeToday
        {
            get
            {
                return ResourceManager.GetString("DateRangeToday", resourceCulture);
            }
        }

        public static string DateRangeYesterday
        {
            get
            {
                return ResourceManager.GetString("DateRangeYesterday", resourceCulture);
            }
        }

        public static string DateTimeFrom
        {
            get
            {
                return ResourceManager.GetString("DateTimeFrom", resourceCulture);
            }
        }

        public static string DateTimeTo
        {
            get
            {
                return ResourceManager.GetString("DateTimeTo", resourceCulture);
            }
        }

        public static string DeviceFilter_OnlyVisibleDevices
        {
            get
            {
                return ResourceManager.GetString("DeviceFilter_OnlyVisibleDevices", resourceCulture);
            }
        }

        public static string DeviceLabel
        {
            get
            {
                return ResourceManager.GetString("DeviceLabel", resourceCulture);
            }
        }

        public static string DeviceLocation
        {
            get
            {
                return ResourceManager.GetString("DeviceLocation", resourceCulture);
            }
        }

        public static string DeviceName
        {
            get
            {
                return ResourceManager.GetString("DeviceName", resourceCulture);
            }
        }

        public static string DeviceSerialNumber
        {
            get
            {
                return ResourceManager.GetString("DeviceSerialNumber", resourceCulture);
            }
        }

        public static string ErrorHeadline
        {
            get
            {
                return ResourceManager.GetString("ErrorHeadline", resourceCulture);
            }
        }

        public static string ExecutionDate
        {
            get
            {
                return ResourceManager.GetString("ExecutionDate", resourceCulture);
            }
        }

        public static string Export
        {
            get
            {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }

        public static string ExportListExport
        {
            get
            {
                return ResourceManager.GetString("ExportListExport", resourceCulture);
            }
        }

        public static string ExportStatusFailed
        {
            get
            {
                return ResourceManager.GetString("ExportStatusFailed", resourceCulture);
            }
        }

        public static string ExportStatusSuccess
        {
            get
            {
                return ResourceManager.GetString("ExportStatusSuccess", resourceCulture);
            }
        }

        public static string ExportView_Failed
        {
            get
            {
                return ResourceManager.GetString("ExportView_Failed", resourceCulture);
            }
        }

        public static string ExportView_FailedExportsTitle
        {
            get
            {
                return ResourceManager.GetString("ExportView_FailedExportsTitle", resourceCulture);
            }
        }

        public static string ExportView_StatusText
        {
            get
            {
                return ResourceManager.GetString("ExportView_StatusText", resourceCulture);
            }
        }

        public static string ExportView_Title
        {
            get
            {
                return ResourceManager.GetString("ExportView_Title", resourceCulture);
            }
        }

        public static string FilterDeviceShowAll
        {
            get
            {
                return ResourceManager.GetString("FilterDeviceShowAll", resourceCulture);
            }
        }

        public static string FilterLocationsShowAll
        {
            get
            {
                return ResourceManager.GetString("FilterLocationsShowAll", resourceCulture);
            }
        }

        public static string FilterSensorsShowAll
        {
            get
            {
                return ResourceManager.GetString("FilterSensorsShowAll", resourceCulture);
            }
        }

        public static string General
        {
            get
            {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }

        public static string Image
        {
            get
            {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }

        public static string IncompatibleSidexisServerVersion
        {
            get
            {
                return ResourceManager.GetString("IncompatibleSidexisServerVersion", resourceCulture);
            }
        }

        public static string Interval
        {
            get
            {
                return ResourceManager.GetString("Interval", resourceCulture);
            }
        }

        public static string IntervalSettings_DefaultValue
        {
            get
            {
                return ResourceManager.GetString("IntervalSettings_DefaultValue", resourceCulture);
            }
        }

        public static string IntervalSettings_QCheckStandard
        {
            get
            {
                return ResourceManager.GetString("IntervalSettings_QCheckStandard", resourceCulture);
            }
        }

        public static string IntervalSettingsIntervalUnit
        {
            get
            {
                return ResourceManager.GetString("IntervalSettingsIntervalUnit", resourceCulture);
            }
        }

        public static string IntervalSettingsUnitDays
        {
            get
            {
                return ResourceManager.GetString("IntervalSettingsUnitDays", resourceCulture);
            }
        }

        public static string IntervalSettingsUnitDaysValidationInvalid
        {
            get
            {
                return ResourceManager.GetString("IntervalSettingsUnitDaysValidationInvalid", resourceCulture);
            }
        }

        public static string IntervalSettingsUnitMonths
        {
            get
            {
                return ResourceManager.GetString("IntervalSettingsUnitMonths", resourceCulture);
            }
        }

        public static string IntervalSettingsUnitMonthsValidationInvalid
        {
            get
            {
                return ResourceManager.GetString("IntervalSettingsUnitMonthsValidationInvalid", resourceCulture);
            }
        }

        public static string IpHostNameValidationEmpty
        {
            get
            {
                return ResourceManager.GetString("IpHostNameValidationEmpty", resourceCulture);
            }
        }

        public static string IpHostNameValidationInvalid
        {
            get
            {
                return ResourceManager.GetString("IpHostNameValidationInvalid", resourceCulture);
            }
        }

        public static string LastExecution
        {
            get
            {
                return ResourceManager.GetString("LastExecution", resourceCulture);
            }
        }

        public static string LocationLabel
        {
            get
            {
                return ResourceManager.GetString("LocationLabel", resourceCulture);
            }
        }

        public static string NoErrorDetailsAvailable
        {
            get
            {
                return ResourceManager.GetString("NoErrorDetailsAvailable", resourceCulture);
            }
        }

        public static string OverdueConstancyTestsText
        {
            get
            {
                return ResourceManager.GetString("OverdueConstancyTestsText", resourceCulture);
            }
        }

        public static string OverdueConstancyTestsTitle
        {
            get
            {
                return ResourceManager.GetString("OverdueConstancyTestsTitle", resourceCulture);
            }
        }

        public static string PortValidationInvalid
        {
            get
            {
                return ResourceManager.GetString("PortValidationInvalid", resourceCulture);
            }
        }

        public static string PreselectionLabelSelect
        {
            get
            {
                return ResourceManager.GetString("PreselectionLabelSelect", resourceCulture);
            }
        }

        public static string PreselectionXrayDepartment
        {
            get
            {
                return ResourceManager.GetString("PreselectionXrayDepartment", resourceCulture);
            }
        }

        public static string QualityAssurance
        {
            get
            {
                return ResourceManager.GetString("QualityAssurance", resourceCulture);
            }
        }

        public static string QualityCheckInterval
        {
            get
            {
                return ResourceManager.GetString("QualityCheckInterval", resourceCulture);
            }
        }

        public static string QualityCheckReports
        {
            get
            {
                return ResourceManager.GetString("QualityCheckReports", resourceCulture);
            }
        }

        public static string QualityCheckReportsDescription
        {
            get
            {
                return ResourceManager.GetString("QualityCheckReportsDescription", resourceCulture);
            }
        }

        public static string QualityCheckType
        {
            get
            {
                return ResourceManager.GetString("QualityCheckType", resourceCulture);
            }
        }

        public static string RemoveAllItemsToExport
        {
            get
            {
                return ResourceManager.GetString("RemoveAllItemsToExport", resourceCulture);
            }
        }

        public static string RemoveSelectedItemsToExport
        {
            get
            {
                return ResourceManager.GetString("RemoveSelectedItemsToExport", resourceCulture);
            }
        }

        public static string Report
        {
            get
            {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }

        public static string ReportList
        {
            get
            {
                return ResourceManager.GetString("ReportList", resourceCulture);
            }
        }

        public static string ReportList_ExportAborted
        {
            get
            {
                return ResourceManager.GetString("ReportList_ExportAborted", resourceCulture);
            }
        }

        public static string ReportList_ShowingXReports
        {
            get
            {
                return ResourceManager.GetString("ReportList_ShowingXReports", resourceCulture);
            }
        }

        public static string ReportListAddToExportList
        {
            get
            {
                return ResourceManager.GetString("ReportListAddToExportList", resourceCulture);
            }
        }

        public static string ReportListExportAdding
        {
            get
            {
                return ResourceManager.GetString("ReportListExportAdding", resourceCulture);
            }
        }

        public static string ReportListExportFolder
        {
            get
            {
                return ResourceManager.GetString("ReportListExportFolder", resourceCulture);
            }
        }

        public static string ReportListExportHeader
        {
            get
            {
                return ResourceManager.GetString("ReportListExportHeader", resourceCulture);
            }
        }

        public static string ReportListFilterDateTimeFromResetToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterDateTimeFromResetToolTip", resourceCulture);
            }
        }

        public static string ReportListFilterDateTimeFromToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterDateTimeFromToolTip", resourceCulture);
            }
        }

        public static string ReportListFilterDateTimeToResetToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterDateTimeToResetToolTip", resourceCulture);
            }
        }

        public static string ReportListFilterDateTimeToToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterDateTimeToToolTip", resourceCulture);
            }
        }

        public static string ReportListFilterDevicesResetToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterDevicesResetToolTip", resourceCulture);
            }
        }

        public static string ReportListFilterDevicesToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterDevicesToolTip", resourceCulture);
            }
        }

        public static string ReportListFilterLocationsResetToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterLocationsResetToolTip", resourceCulture);
            }
        }

        public static string ReportListFilterLocationsToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterLocationsToolTip", resourceCulture);
            }
        }

        public static string ReportListFilterSensorsResetToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterSensorsResetToolTip", resourceCulture);
            }
        }

        public static string ReportListFilterSensorsToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListFilterSensorsToolTip", resourceCulture);
            }
        }

        public static string ReportListNoRecordsDetails
        {
            get
            {
                return ResourceManager.GetString("ReportListNoRecordsDetails", resourceCulture);
            }
        }

        public static string ReportListNoRecordsExportDetails
        {
            get
            {
                return ResourceManager.GetString("ReportListNoRecordsExportDetails", resourceCulture);
            }
        }

        public static string ReportListNoRecordsHeader
        {
            get
            {
                return ResourceManager.GetString("ReportListNoRecordsHeader", resourceCulture);
            }
        }

        public static string ReportListOpenReport
        {
            get
            {
                return ResourceManager.GetString("ReportListOpenReport", resourceCulture);
            }
        }

        public static string ReportListOpenReportToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListOpenReportToolTip", resourceCulture);
            }
        }

        public static string ReportListResetAllFilters
        {
            get
            {
                return ResourceManager.GetString("ReportListResetAllFilters", resourceCulture);
            }
        }

        public static string ReportListResetAllFiltersToolTip
        {
            get
            {
                return ResourceManager.GetString("ReportListResetAllFiltersToolTip", resourceCulture);
            }
        }

        public static string ReportListShowMoreReports
        {
            get
            {
                return ResourceManager.GetString("ReportListShowMoreReports", resourceCulture);
            }
        }

        public static string Reports
        {
            get
            {
                return ResourceManager.GetString("Reports", resourceCulture);
            }
        }

        public static string ResetToDefault
        {
            get
            {
                return ResourceManager.GetString("ResetToDefault", resourceCulture);
            }
        }

        public static string SeeReportHeader
        {
            get
            {
                return ResourceManager.GetString("SeeReportHeader", resourceCulture);
            }
        }

        public static string Sensor
        {
            get
            {
                return ResourceManager.GetString("Sensor", resourceCulture);
            }
        }

        public static string SensorName
        {
            get
            {
                return ResourceManager.GetString("SensorName", resourceCulture);
            }
        }

        public static string SensorSerialNumber
        {
            get
            {
                return ResourceManager.GetString("SensorSerialNumber", resourceCulture);
            }
        }

        public static string SettingsConstancyIntervalDefault
        {
            get
            {
                return ResourceManager.GetString("SettingsConstancyIntervalDefault", resourceCulture);
            }
        }

        public static string SettingsConstancyIntervalHeader
        {
            get
            {
                return ResourceManager.GetString("SettingsConstancyIntervalHeader", resourceCulture);
            }
        }

        public static string SettingsConstancyIntervalMonths
        {
            get
            {
                return ResourceManager.GetString("SettingsConstancyIntervalMonths", resourceCulture);
            }
        }

        public static string SettingsConstancyIntervalSaveFailed
        {
            get
            {
                return ResourceManager.GetString("SettingsConstancyIntervalSaveFailed", resourceCulture);
            }
        }

        public static string SettingsSidexis
        {
            get
            {
                return ResourceManager.GetString("SettingsSidexis", resourceCulture);
            }
        }

        public static string SettingsSidexisConnection
        {
            get
            {
                return ResourceManager.GetString("SettingsSidexisConnection", resourceCulture);
            }
        }

        public static string SettingsSidexisConnection_WrongVersion
        {
            get
            {
                return ResourceManager.GetString("SettingsSidexisConnection_WrongVersion", resourceCulture);
            }
        }

        public static string SettingsSidexisConnectionCheck
        {
            get
            {
                return ResourceManager.GetString("SettingsSidexisConnectionCheck", resourceCulture);
            }
        }

        public static string SettingsSidexisConnectionInsert
        {
            get
            {
                return ResourceManager.GetString("SettingsSidexisConnectionInsert", resourceCulture);
            }
        }

        public static string SettingsSidexisConnectionSaveFailed
        {
            get
            {
                return ResourceManager.GetString("SettingsSidexisConnectionSaveFailed", resourceCulture);
            }
        }

        public static string SettingsSidexisServerIpLabel
        {
            get
            {
                return ResourceManager.GetString("SettingsSidexisServerIpLabel", resourceCulture);
            }
        }

        public static string SettingsSidexisServerPortLabel
        {
            get
            {
                return ResourceManager.GetString("SettingsSidexisServerPortLabel", resourceCulture);
            }
        }

        public static string ShowReport_Exposure
        {
            get
            {
                return ResourceManager.GetString("ShowReport_Exposure", resourceCulture);
            }
        }

        public static string ShowReport_Print
        {
            get
            {
                return ResourceManager.GetString("ShowReport_Print", resourceCulture);
            }
        }

        public static string ShowReport_Save
        {
            get
            {
                return ResourceManager.GetString("ShowReport_Save", resourceCulture);
            }
        }

        public static string ShowReportView_NothingToShow
        {
            get
            {
                return ResourceManager.GetString("ShowReportView_NothingToShow", resourceCulture);
            }
        }

        public static string ShowReportView_TestReport
        {
            get
            {
                return ResourceManager.GetString("ShowReportView_TestReport", resourceCulture);
            }
        }

        public static string SidexisConnectionDetectedLocalVersion
        {
            get
            {
                return ResourceManager.GetString("SidexisConnectionDetectedLocalVersion", resourceCulture);
            }
        }

        public static string SidexisConnectionFailed
        {
            get
            {
                return ResourceManager.GetString("SidexisConnectionFailed", resourceCulture);
            }
        }

        public static string SidexisConnectionReconnected
        {
            get
            {
                return ResourceManager.GetString("SidexisConnectionReconnected", resourceCulture);
            }
        }

        public static string SidexisConnectionReconnecting
        {
            get
            {
                return ResourceManager.GetString("SidexisConnectionReconnecting", resourceCulture);
            }
        }

        public static string SidexisConnectionSuccessfull
        {
            get
            {
                return ResourceManager.GetString("SidexisConnectionSuccessfull", resourceCulture);
            }
        }

        public static string StartConstancyTest
        {
            get
            {
                return ResourceManager.GetString("StartConstancyTest", resourceCulture);
            }
        }

        public static string SystemOwner
        {
            get
            {
                return ResourceManager.GetString("SystemOwner", resourceCulture);
            }
        }

        public static string TestType
        {
            get
            {
                return ResourceManager.GetString("TestType", resourceCulture);
            }
        }

        public static string Timepan_Yesterday
        {
            get
            {
                return ResourceManager.GetString("Timepan_Yesterday", resourceCulture);
            }
        }

        public static string Timespan_Days
        {
            get
            {
                return ResourceManager.GetString("Timespan_Days", resourceCulture);
            }
        }

        public static string TimeSpan_Hour
        {
            get
            {
                return ResourceManager.GetString("TimeSpan_Hour", resourceCulture);
            }
        }

        public static string TimeSpan_Hours
        {
            get
            {
                return ResourceManager.GetString("TimeSpan_Hours", resourceCulture);
            }
        }

        public static string TimeSpan_Minute
        {
            get
            {
                return ResourceManager.GetString("TimeSpan_Minute", resourceCulture);
            }
        }

        public static string TimeSpan_Minutes
        {
            get
            {
                return ResourceManager.GetString("TimeSpan_Minutes", resourceCulture);
            }
        }

        public static string Timespan_Month
        {
            get
            {
                return ResourceManager.GetString("Timespan_Month", resourceCulture);
            }
        }

        public static string Timespan_Months
        {
            get
            {
                return ResourceManager.GetString("Timespan_Months", resourceCulture);
            }
        }

        public static string TimeSpan_Seconds
        {
            get
            {
                return ResourceManager.GetString("TimeSpan_Seconds", resourceCulture);
            }
        }

        public static string Timespan_Year
        {
            get
            {
                return ResourceManager.GetString("Timespan_Year", resourceCulture);
            }
        }

        public static string Timespan_Years
        {
            get
            {
                return ResourceManager.GetString("Timespan_Years", resourceCulture);
            }
        }

        public static string Unknown
        {
            get
            {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }

        public static string XRayDevice
        {
            get
            {
                return ResourceManager.GetString("XRayDevice", resourceCulture);
            }
        }
    }
}
