/*
 * Plain auto-property model for a 3D report; none of its setters call SetProperty. Nullable checks
 * stay null until set, while DoseDeviationOkay and DoseExposureTime default to false and 0.
 */
namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public class DIN_3D_A_DataModel : BaseReportDataModel
    {
        public bool? ParametersIdentifiable_1_1 { get; set; }
        public bool? FocalSpot_1_2 { get; set; }
        public double? TotalFiltration_1_3 { get; set; }
        public bool? LightLocalizerOkay_1_4 { get; set; }
        public bool? AssembledCorrectly_1_5 { get; set; }
        public bool? SetupAidsAvailable_1_6 { get; set; }
        public bool? CalibrationOkay_1_7 { get; set; }
        public bool? DoseAreaProductVisible_1_8 { get; set; }
        public double? DoseMeasurement1 { get; set; }
        public double? DoseMeasurement3 { get; set; }
        public double? DoseMeasurement2 { get; set; }
        public double? AverageDose { get; set; }
        public bool DoseDeviationOkay { get; set; }
        public string MeasurementDevice { get; set; }
        public bool? DoseReproduceabilityOkay { get; set; }
        public int DoseExposureTime { get; set; }
        /// <summary>
        /// These wrappers are null until assigned; ToParamBaseWrapper builds them from
        /// ParamBaseClass. ResultIsoDose is a wrapper here but a double? in DIN_3D_CT_DataModel.
        /// </summary>
        public ParamBaseWrapper MTF10 { get; set; }
        public ParamBaseWrapper SpatialResolution { get; set; }
        public ParamBaseWrapper AcceptanceIndicator { get; set; }
        public ParamBaseWrapper HomogeneityValue { get; set; }
        public ParamBaseWrapper CnrValue { get; set; }
        public ParamBaseWrapper Mtf50 { get; set; }
        public bool? NoArtifactsVisible { get; set; }
        public bool? DiaphragmOkay { get; set; }
        public ParamBaseWrapper ResultIsoDose { get; set; }
    }
}
