/*
 * Plain auto-property model for a 3D report with IsMonthlyReport and IsAnnualReport flags that are
 * independent, so both or neither may be set. The dose bounds, reference value and pass flags are
 * stored as given, and DoseMeasurementPass is not derived from DoseMeasurementValue and the bounds
 * here.
 */
namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public class DIN_3D_CT_DataModel : BaseReportDataModel
    {
        public bool IsMonthlyReport { get; set; }
        public bool IsAnnualReport { get; set; }
        public bool? DiaphragmOpeningOkay { get; set; }
        public double? DoseMeasurementValue { get; set; }
        public string MeasurementDevice { get; set; }
        public bool? DoseMeasurementPass { get; set; }
        public double? DoseMeasurementLowerBound { get; set; }
        public double? DoseReferenceValue { get; set; }
        public double? DoseMeasurementUpperBound { get; set; }
        public int DoseExposureTime { get; set; }
        public ParamBaseWrapper Mtf10 { get; set; }
        public ParamBaseWrapper Mtf50 { get; set; }
        public ParamBaseWrapper CnrValue { get; set; }
        public ParamBaseWrapper HomogeneityValue { get; set; }
        public bool? NoNewArtifactsVisible { get; set; }
        public bool? DeviceMechanicallyOkay { get; set; }
        public double? ResultIsoDose { get; set; }
        public bool? ResultIsoDosePassed { get; set; }
    }
}
