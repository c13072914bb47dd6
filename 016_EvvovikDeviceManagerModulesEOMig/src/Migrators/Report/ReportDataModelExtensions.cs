/*
 * Turns stored 2D and 3D X-ray acceptance and constancy test results into the data models that
 * report templates fill in, with one ToReportDataModel extension overload per result type. Each
 * overload copies the shared header: operator, date, device name, device type name, serial
 * numbers, monitor check, an empty comment and the footer. It then copies that test's checklist
 * answers and measurements. Two private helpers are shared: GetLocalizedDeviceTypeName gives the
 * printed device name and throws for NONE, which makes the whole conversion fail, and
 * ToIsDoseMeasurementMethodA reduces two method flags to one tri-state value. The overloads keep
 * no state and do not depend on each other, so they can be called in any order.
 */
using System;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates;
using DeviceType = Evvovik.Acquisition.Web.Main.Areas.Service.Models.ViewModels.Reports.DeviceType;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report;

/// <summary>
/// Static and stateless. The compiler picks the overload from the static type of the result object,
/// so a caller holding only a base type cannot reach these methods without a cast.
/// </summary>
internal static class ReportDataModelExtensions
{
    /// <summary>
    /// Builds the 2D acceptance model. Pan and ceph are independent flags, and both are true for a
    /// device with both parts. If both device types are NONE, NONE reaches
    /// GetLocalizedDeviceTypeName and the method throws before any model is returned.
    /// </summary>
    public static DIN_2D_A_DataModel ToReportDataModel(this ReportDataResultTwoDAcceptanceTest dataResult)
    {
        // A side counts as present whenever its device type is anything other than NONE. The rest
        // of the mapping uses this flag to pick pan or ceph values.
        var isPanReport = dataResult.XRayDeviceTypePan != DeviceType.NONE;
        var isCephReport = dataResult.XRayDeviceTypeCeph != DeviceType.NONE;
        var xRayDeviceTypePan = isPanReport;
        var xRayDeviceTypeCeph = isCephReport;

        // DeviceTypeName uses the ceph type when there is one and falls back to pan. For example,
        // pan ORTHOPHOS_S_2D with ceph ORTHOPHOS_S_2D_CEPH passes the ceph type, and both print
        // "Orthophos S 2D". ExposureSequenceContinous holds a single value: pan's when pan is
        // present, otherwise ceph's. The one repro instrument name goes to each present side and
        // an empty string goes to each absent side. For mA, Convert.ToInt32 rounds a floating
        // source to the nearest integer with ties to even, so 2.5 becomes 2 and 3.5 becomes 4.
        var model = new DIN_2D_A_DataModel
        {
            IsCephReport = xRayDeviceTypeCeph,
            IsPanReport = xRayDeviceTypePan,
            Operator = dataResult.Operator,
            ExecutionDate = dataResult.Date,
            DeviceName = dataResult.XrayDeviceName ?? "",
            DeviceTypeName = GetLocalizedDeviceTypeName(dataResult.XRayDeviceTypeCeph == DeviceType.NONE ? dataResult.XRayDeviceTypePan : dataResult.XRayDeviceTypeCeph),
            SNoCompleteUnit = dataResult.Serials.SerialDevice,
            SNoGenerator = dataResult.Serials.SerialXrayRadiator,
            SNoSensorPan = dataResult.Serials.SerialPanSensor,
            SNoSensorCeph = dataResult.Serials.SerialCephSensor,
            SNoTube = dataResult.Serials.SerialXrayTube,
            SNoPhantomPan = dataResult.Measurements.SerialNumberPhantomPan,
            SNoPhantomCeph = dataResult.Measurements.SerialNumberPhantomCeph,
            MonitorChecked = dataResult.ImageReproductionTest,
            Comment = string.Empty,
            TesterName = dataResult.Footer.NameOfTester,
            DentalDepot = dataResult.Footer.DentalDepot,

            ParametersIdentifiable = dataResult.KvMaSParameterDetectable.ToNullableBoolean(),
            FocalSpotOkay = dataResult.FocalSpotNominalValueIs05.ToNullableBoolean(),
            TotalFiltration = dataResult.TotalFiltration,
            LightLocalizerOkay = dataResult.LighLocalizerOk.ToNullableBoolean(),
            AssembledCorrectly = dataResult.DeviceInstalledOk.ToNullableBoolean(),
            SetupAidsAvailable = dataResult.AdjustmentToolsPresent.ToNullableBoolean(),
            PrimaryDiaphragmAdjustOkay = dataResult.AdjustmentPanDiaphragmsOk.ToNullableBoolean(),
            CephDiaphragmAdjustOkay = dataResult.AdjustmentCephDiaphragmsOk.ToNullableBoolean(),
            ExposureSequenceContinous =
                isPanReport ? dataResult.ExposureSequencePanContinous.ToNullableBoolean() : dataResult.ExposureSequenceCephContinous.ToNullableBoolean(),
            SlicePositionOkay = dataResult.SlicePositionPanOk.ToNullableBoolean(),
            ImageReceptorDose = dataResult.ImageReceiverDose,
            IsDosageMeasurementMethodA = ToIsDoseMeasurementMethodA(isPanReport, dataResult.MeasurementProcessMobileA, dataResult.MeasurementProcessMobileB),
            DosisMeasurment1Pan = dataResult.PanDoseMeasurementFirst,
            DosisMeasurment2Pan = dataResult.PanDoseMeasurementSecond,
            DosisMeasurment3Pan = dataResult.PanDoseMeasurementThird,
            DosisAvgPan = dataResult.PanDoseMeasurementAverage,
            DosisMeasurment1Ceph = dataResult.CephDoseMeasurementFirst,
            DosisMeasurment2Ceph = dataResult.CephDoseMeasurementSecond,
            DosisMeasurment3Ceph = dataResult.CephDoseMeasurementThird,
            DosisAvgCeph = dataResult.CephDoseMeasurementAverage,
            MeasurementDevicePan = isPanReport ? dataResult.DoseInstrumentOfMeasurementRepro : string.Empty,
            MeasurementDeviceCeph = isCephReport ? dataResult.DoseInstrumentOfMeasurementRepro : string.Empty,
            UsefulBeamOkayPan = dataResult.Measurements.LinePairResolutionPanResult.ToNullableBoolean(),
            UsefulBeamOkayCeph = dataResult.Measurements.LinePairResolutionCephResult.ToNullableBoolean(),
            MaxContrastPan = dataResult.Measurements.HighContrastPanResult.ToNullableBoolean(),
            MaxContrastCeph = dataResult.Measurements.HighContrastCephResult.ToNullableBoolean(),
            MinContrastPan = dataResult.Measurements.LowContrastPanResult.ToNullableBoolean(),
            MinContrastCeph = dataResult.Measurements.LowContrastCephResult.ToNullableBoolean(),
            ArtifactsOkayPan = dataResult.Measurements.ArtefactsVisiblePanResult.ToNullableBoolean(),
            ArtifactsOkayCeph = dataResult.Measurements.ArtefactsVisibleCephResult.ToNullableBoolean(),
            KiloVoltPan = dataResult.Measurements.ExposureKVPan,
            KiloVoltCeph = dataResult.Measurements.ExposureKVCeph,
            MilliAmperePan = Convert.ToInt32(dataResult.Measurements.ExposureMAPan),
            MilliAmpereCeph = Convert.ToInt32(dataResult.Measurements.ExposureMACeph)
        };

        return model;
    }

    /// <summary>
    /// Tri-state answer for the dose measurement method. Null when the report has no pan part,
    /// whatever the flags say. With pan present, A set gives true (A wins even if B is also set),
    /// only B set gives false, and neither set gives null. Example: (true, false, true) gives false
    /// and (true, true, true) gives true.
    /// </summary>
    private static bool? ToIsDoseMeasurementMethodA(bool isPanReport, bool isMethodA, bool isMethodB) =>
        !isPanReport ? null : isMethodA ? true : isMethodB ? false : null;

    /// <summary>
    /// Builds the 2D constancy model. The header fields and pan/ceph detection follow the
    /// acceptance overload, including the exception when both types are NONE. Only the pan and ceph
    /// image-quality results are mapped. The sources differ from the acceptance mapping: useful
    /// beam comes from the radiation field result, and max contrast comes from line-pair resolution
    /// rather than high contrast.
    /// </summary>
    public static DIN_2D_DataModel ToReportDataModel(this ReportDataResultTwoDConstancyTest dataResult)
    {
        var model = new DIN_2D_DataModel
        {
            IsPanReport = dataResult.XRayDeviceTypePan != DeviceType.NONE,
            IsCephReport = dataResult.XRayDeviceTypeCeph != DeviceType.NONE,
            Operator = dataResult.Operator,
            ExecutionDate = dataResult.Date,
            DeviceName = dataResult.XrayDeviceName ?? "",
            DeviceTypeName = GetLocalizedDeviceTypeName(dataResult.XRayDeviceTypeCeph == DeviceType.NONE ? dataResult.XRayDeviceTypePan : dataResult.XRayDeviceTypeCeph),
            SNoCompleteUnit = dataResult.Serials.SerialDevice,
            SNoGenerator = dataResult.Serials.SerialXrayRadiator,
            SNoTube = dataResult.Serials.SerialXrayTube,
            SNoPhantomCeph = dataResult.Measurements.SerialNumberPhantomCeph,
            SNoPhantomPan = dataResult.Measurements.SerialNumberPhantomPan,
            SNoSensorCeph = dataResult.Serials.SerialCephSensor,
            SNoSensorPan = dataResult.Serials.SerialPanSensor,
            MonitorChecked = dataResult.ImageReproductionTest,
            Comment = string.Empty,
            TesterName = dataResult.Footer.NameOfTester,
            DentalDepot = dataResult.Footer.DentalDepot,

            UsefulBeamOkayPan = dataResult.Measurements.RadiationFieldPanResult.ToNullableBoolean(),
            UsefulBeamOkayCeph = dataResult.Measurements.RadiationFieldCephResult.ToNullableBoolean(),
            MaxContrastPan = dataResult.Measurements.LinePairResolutionPanResult.ToNullableBoolean(),
            MaxContrastCeph = dataResult.Measurements.LinePairResolutionCephResult.ToNullableBoolean(),
            MinContrastPan = dataResult.Measurements.LowContrastPanResult.ToNullableBoolean(),
            MinContrastCeph = dataResult.Measurements.LowContrastCephResult.ToNullableBoolean(),
            ArtifactsOkayPan = dataResult.Measurements.ArtefactsVisiblePanResult.ToNullableBoolean(),
            ArtifactsOkayCeph = dataResult.Measurements.ArtefactsVisibleCephResult.ToNullableBoolean()
        };

        return model;
    }

    /// <summary>
    /// Builds the 3D DIN 6868 acceptance model from the single 3D device type, so a NONE type
    /// throws. Checklist answers go through ToNullableBoolean. Measured parameters go through
    /// ToParamBaseWrapper. NoArtifactsVisible and DiaphragmOkay are assigned directly.
    /// DoseExposureTime is the constant 4 for every result, and DoseDeviationOkay and
    /// DoseReproduceabilityOkay both come from the same DoseDeviationInTolerance flag, so they
    /// always match.
    /// </summary>
    public static DIN_3D_A_DataModel ToReportDataModel(this ReportDataResultThreeDDin6868AcceptanceTest dataResult)
    {
        var model = new DIN_3D_A_DataModel
        {
            Operator = dataResult.Operator,
            ExecutionDate = dataResult.Date,
            DeviceName = dataResult.XrayDeviceName ?? "",
            DeviceTypeName = GetLocalizedDeviceTypeName(dataResult.XRayDeviceTypeThreeD),
            SNoCompleteUnit = dataResult.Serials.SerialDevice,
            SNoGenerator = dataResult.Serials.SerialXrayRadiator,
            SNoSensor = dataResult.Serials.SerialThreeDSensor,
            SNoTube = dataResult.Serials.SerialXrayTube,
            SNoPhantom = dataResult.Serials.SerialTestbody,
            MonitorChecked = dataResult.ImageReproductionTest,
            Comment = string.Empty,
            TesterName = dataResult.Footer.NameOfTester,
            DentalDepot = dataResult.Footer.DentalDepot,

            ParametersIdentifiable_1_1 = dataResult.KvMaSParameterDetectable.ToNullableBoolean(),
            FocalSpot_1_2 = dataResult.FocalSpotNominalValueIs05.ToNullableBoolean(),
            TotalFiltration_1_3 = dataResult.TotalFiltration,
            LightLocalizerOkay_1_4 = dataResult.LighLocalizerOk.ToNullableBoolean(),
            AssembledCorrectly_1_5 = dataResult.DeviceInstalledOk.ToNullableBoolean(),
            SetupAidsAvailable_1_6 = dataResult.AdjustmentToolsPresent.ToNullableBoolean(),
            CalibrationOkay_1_7 = dataResult.DiaphragmAdjustmentOk.ToNullableBoolean(),
            DoseAreaProductVisible_1_8 = dataResult.DoseDisplayReadable.ToNullableBoolean(),

            MeasurementDevice = dataResult.DoseInstrumentOfMeasurementRepro,
            AverageDose = dataResult.DoseMeasurementAverage,
            DoseMeasurement1 = dataResult.DoseMeasurementFirst,
            DoseMeasurement2 = dataResult.DoseMeasurementSecond,
            DoseMeasurement3 = dataResult.DoseMeasurementThird,
            DoseExposureTime = 4,
            DoseDeviationOkay = dataResult.DoseDeviationInTolerance,
            DoseReproduceabilityOkay = dataResult.DoseDeviationInTolerance,

            MTF10 = dataResult.Measurements.Mtf10.ToParamBaseWrapper(),
            SpatialResolution = dataResult.Measurements.SpatialResolution.ToParamBaseWrapper(),
            AcceptanceIndicator = dataResult.Measurements.AcceptanceIndicator.ToParamBaseWrapper(),
            ResultIsoDose = dataResult.Measurements.IsoDose.ToParamBaseWrapper(),
            HomogeneityValue = dataResult.Measurements.HomogeneityValue.ToParamBaseWrapper(),
            CnrValue = dataResult.Measurements.CNR.ToParamBaseWrapper(),
            Mtf50 = dataResult.Measurements.Mtf50.ToParamBaseWrapper(),
            NoArtifactsVisible = dataResult.Measurements.NoArtifactsVisible,
            DiaphragmOkay = dataResult.Measurements.DiaphragmEdgeVisibleResult,
        };

        // The model is returned fully initialized, with no later adjustments.
        return model;
    }

    /// <summary>
    /// Builds the 3D DIN 6868 constancy model. IsAnnualReport and IsMonthlyReport are copied
    /// separately, so both or neither may be set. Fields common to both kinds are set in the
    /// initializer. Annual-only dose and iso-dose fields are added afterwards.
    /// </summary>
    public static DIN_3D_CT_DataModel ToReportDataModel(this ReportDataResultThreeDDin6868ConstancyTest dataResult)
    {
        var model = new DIN_3D_CT_DataModel
        {
            Operator = dataResult.Operator,
            ExecutionDate = dataResult.Date,
            DeviceName = dataResult.XrayDeviceName ?? "",
            DeviceTypeName = GetLocalizedDeviceTypeName(dataResult.XRayDeviceTypeThreeD),
            SNoCompleteUnit = dataResult.Serials.SerialDevice,
            SNoGenerator = dataResult.Serials.SerialXrayRadiator,
            SNoSensor = dataResult.Serials.SerialThreeDSensor,
            SNoTube = dataResult.Serials.SerialXrayTube,
            SNoPhantom = dataResult.Serials.SerialTestbody,
            MonitorChecked = dataResult.ImageReproductionTest,
            Comment = string.Empty,
            TesterName = dataResult.Footer.NameOfTester,
            DentalDepot = dataResult.Footer.DentalDepot,

            IsAnnualReport = dataResult.IsYearlyConstancyTest,
            IsMonthlyReport = dataResult.IsMonthlyConstancyTest,

            Mtf10 = dataResult.Measurements.Mtf10.ToParamBaseWrapper(),
            Mtf50 = dataResult.Measurements.Mtf50.ToParamBaseWrapper(),
            CnrValue = dataResult.Measurements.CNR.ToParamBaseWrapper(),
            HomogeneityValue = dataResult.Measurements.HomogeneityValue.ToParamBaseWrapper(),
            NoNewArtifactsVisible = dataResult.Measurements.NoArtifactsVisible,

            DeviceMechanicallyOkay = dataResult.Measurements.MechanicalIntegrity.Passed,
        };

        // The dose, iso-dose and diaphragm fields are only filled for a yearly test. For a
        // monthly-only result they keep whatever defaults DIN_3D_CT_DataModel gives them, and the
        // yearly measurement objects are not read at all.
        if (dataResult.IsYearlyConstancyTest)
        {
            model.DiaphragmOpeningOkay = dataResult.Measurements.DiaphragmControlChecked;
            // Value and Passed come from separate ToParamBaseWrapper calls on the same IsoDose
            // object and are stored as two flat fields, not as one wrapper as in the acceptance
            // model.
            model.ResultIsoDose = dataResult.Measurements.IsoDose.ToParamBaseWrapper().Value;
            model.ResultIsoDosePassed = dataResult.Measurements.IsoDose.ToParamBaseWrapper().Passed;
            // Value, Passed and Reference are read straight from DoseVariation. The lower and
            // upper bounds come only from its wrapped form, through LowerTolerance and
            // UpperTolerance.
            model.DoseMeasurementValue = dataResult.Measurements.DoseVariation.Value;
            model.DoseMeasurementPass = dataResult.Measurements.DoseVariation.Passed;
            model.DoseMeasurementLowerBound = dataResult.Measurements.DoseVariation.ToParamBaseWrapper().LowerTolerance;
            model.DoseReferenceValue = dataResult.Measurements.DoseVariation.Reference;
            model.DoseMeasurementUpperBound = dataResult.Measurements.DoseVariation.ToParamBaseWrapper().UpperTolerance;
            // The instrument name is set only inside the yearly branch, so a monthly-only model
            // keeps the model's default for MeasurementDevice.
            model.MeasurementDevice = dataResult.DoseInstrumentOfMeasurementRepro;
        }

        // This runs outside the yearly branch, so annual and monthly models both get the fixed
        // exposure time of 4.
        model.DoseExposureTime = 4;

        // The model may be only partly filled, depending on the yearly flag checked above.
        return model;
    }

    /// <summary>
    /// Builds the 3D acceptance model for the non-DIN template, again throwing for a NONE 3D device
    /// type. It adds kV measurements and fixed values: exposure time 4, dose bounds 1.2 and 2.3.
    /// Both KvAvgInBounds and DoseAvgInBounds are taken from DoseDeviationInTolerance, so the two
    /// flags are always equal. Measurement objects are split into flat Value/Pass pairs instead of
    /// wrappers, and their yes/no results go through ToNullableBoolean.
    /// </summary>
    public static ReportEvvovikDataModel_A ToReportDataModel(this ReportDataResultThreeDAcceptanceTest dataResult)
    {
        var model = new ReportEvvovikDataModel_A
        {
            Operator = dataResult.Operator,
            ExecutionDate = dataResult.Date,
            DeviceName = dataResult.XrayDeviceName ?? "",
            DeviceTypeName = GetLocalizedDeviceTypeName(dataResult.XRayDeviceTypeThreeD),
            SNoCompleteUnit = dataResult.Serials.SerialDevice,
            SNoGenerator = dataResult.Serials.SerialXrayRadiator,
            SNoSensor = dataResult.Serials.SerialThreeDSensor,
            SNoTube = dataResult.Serials.SerialXrayTube,
            SNoPhantom = dataResult.Serials.SerialTestbody,
            MonitorChecked = dataResult.ImageReproductionTest,
            Comment = string.Empty,
            TesterName = dataResult.Footer.NameOfTester,
            DentalDepot = dataResult.Footer.DentalDepot,

            ParametersIdentifiable_1_1 = dataResult.KvMaSParameterDetectable.ToNullableBoolean(),
            FocalSpot_1_2 = dataResult.FocalSpotNominalValueIs05.ToNullableBoolean(),
            TotalFiltration_1_3 = dataResult.TotalFiltration,
            LightLocalizerOkay_1_4 = dataResult.LighLocalizerOk.ToNullableBoolean(),
            AssembledCorrectly_1_5 = dataResult.DeviceInstalledOk.ToNullableBoolean(),
            SetupAidsAvailable_1_6 = dataResult.AdjustmentToolsPresent.ToNullableBoolean(),
            CalibrationOkay_1_7 = dataResult.AdjustmentDiaphragmsOk.ToNullableBoolean(),
            FirstInstallation = dataResult.InitialInstallation,
            KvAvgInBounds = dataResult.DoseDeviationInTolerance,
            KvMeasurement1 = dataResult.VoltageMeasurementFirst,
            KvMeasurement2 = dataResult.VoltageMeasurementSecond,
            KvMeasurement3 = dataResult.VoltageMeasurementThird,
            KvMeasurementAvg = dataResult.VoltageMeasurementAverage,
            MeasurementDeviceTubeKv = dataResult.DoseInstrumentOfMeasurementVoltage,
            MeasurementDevice = dataResult.DoseInstrumentOfMeasurementRepro,
            DoseAvg = dataResult.DoseMeasurementAverage,
            DoseMeasurement1 = dataResult.DoseMeasurementFirst,
            DoseMeasurement2 = dataResult.DoseMeasurementSecond,
            DoseMeasurement3 = dataResult.DoseMeasurementThird,
            DoseExposureTime = 4,
            DoseAvgInBounds = dataResult.DoseDeviationInTolerance,
            DoseAvgUpperBound = 2.3,
            DoseAvgLowerBound = 1.2,
            GrayValue = dataResult.Measurements.GrayValue.Value,
            GrayValuePass = dataResult.Measurements.GrayValue.Passed,

            SNRPass = dataResult.Measurements.Snr.Passed,
            SNRValue = dataResult.Measurements.Snr.Value,

            LowContrastValue = dataResult.Measurements.LowContrast.Value,
            LowContrastPass = dataResult.Measurements.LowContrast.Passed,

            MTF10Value = dataResult.Measurements.Mtf10.Value,
            MTF10Pass = dataResult.Measurements.Mtf10.Passed,

            NoArtifactsVisible = dataResult.Measurements.NoArtifactsVisibleResult.ToNullableBoolean(),

            LengthMeasurement = dataResult.Measurements.LengthMeasurement.Value,
            DiaphragmBorderVisible = dataResult.Measurements.DiaphragmEdgeVisibleResult.ToNullableBoolean(),
            HighContrastResolutionOkay = dataResult.Measurements.HighContrastResult.ToNullableBoolean(),
        };

        // Every field is set in the initializer, so nothing depends on the order of assignments.
        return model;
    }

    /// <summary>
    /// Builds the 3D constancy model for the non-DIN template. It has the same header and the same
    /// image-quality pairs as the 3D acceptance overload, but no checklist, dose or kV fields.
    /// </summary>
    public static ReportEvvovikDataModel_C ToReportDataModel(this ReportDataResultThreeDConstancyTest dataResult)
    {
        var model = new ReportEvvovikDataModel_C
        {
            Operator = dataResult.Operator,
            ExecutionDate = dataResult.Date,
            DeviceName = dataResult.XrayDeviceName ?? "",
            DeviceTypeName = GetLocalizedDeviceTypeName(dataResult.XRayDeviceTypeThreeD),
            SNoCompleteUnit = dataResult.Serials.SerialDevice,
            SNoGenerator = dataResult.Serials.SerialXrayRadiator,
            SNoSensor = dataResult.Serials.SerialThreeDSensor,
            SNoTube = dataResult.Serials.SerialXrayTube,
            SNoPhantom = dataResult.Serials.SerialTestbody,
            MonitorChecked = dataResult.ImageReproductionTest,
            Comment = string.Empty,
            TesterName = dataResult.Footer.NameOfTester,
            DentalDepot = dataResult.Footer.DentalDepot,

            GrayValue = dataResult.Measurements.GrayValue.Value,
            GrayValuePass = dataResult.Measurements.GrayValue.Passed,

            SNRValue = dataResult.Measurements.Snr.Value,
            SNRPass = dataResult.Measurements.Snr.Passed,

            LowContrastValue = dataResult.Measurements.LowContrast.Value,
            LowContrastPass = dataResult.Measurements.LowContrast.Passed,

            MTF10Value = dataResult.Measurements.Mtf10.Value,
            MTF10Pass = dataResult.Measurements.Mtf10.Passed,

            NoArtifactsVisible = dataResult.Measurements.NoArtifactsVisibleResult.ToNullableBoolean(),

            LengthMeasurement = dataResult.Measurements.LengthMeasurement.Value,
            DiaphragmBorderVisible = dataResult.Measurements.DiaphragmEdgeVisibleResult.ToNullableBoolean(),
            HighContrastResolutionOkay = dataResult.Measurements.HighContrastResult.ToNullableBoolean()
        };

        // Fields this method does not set keep the defaults of ReportEvvovikDataModel_C.
        return model;
    }

    /// <summary>
    /// Maps a device type to the name printed on the report. The pan and ceph variants of one model
    /// share a name, so only the model family and 2D/3D show on the report. DeviceType.NONE and any
    /// value not listed throw ArgumentOutOfRangeException instead of yielding an empty name.
    /// </summary>
    private static string GetLocalizedDeviceTypeName(DeviceType deviceType)
    {
        // A new DeviceType value needs its own case here. Otherwise every overload given that type
        // throws instead of producing a report.
        switch (deviceType)
        {
            case DeviceType.ORTHOPHOS_SL_2D:
                return "Orthophos SL 2D";
            case DeviceType.ORTHOPHOS_SL_2D_CEPH:
                return "Orthophos SL 2D";
            case DeviceType.ORTHOPHOS_SL_3D:
                return "Orthophos SL 3D";
            case DeviceType.ORTHOPHOS_SL_3D_CEPH:
                return "Orthophos SL 3D";
            case DeviceType.ORTHOPHOS_S_2D:
                return "Orthophos S 2D";
            case DeviceType.ORTHOPHOS_S_2D_CEPH:
                return "Orthophos S 2D";
            case DeviceType.ORTHOPHOS_S_3D:
                return "Orthophos S 3D";
            case DeviceType.ORTHOPHOS_S_3D_CEPH:
                return "Orthophos S 3D";
            // NONE reaches this throw when a device lacks the relevant part, for example a 3D
            // result whose 3D type is NONE, or a 2D result with neither pan nor ceph. The
            // exception stops the conversion, so the caller gets no partly built model.
            case DeviceType.NONE:
            default:
                throw new ArgumentOutOfRangeException(nameof(deviceType), deviceType, null);
        }
    }
}
