/*
 * Carries the checklist and dose values of a 2D report, most of them in parallel Pan and Ceph
 * pairs, plus the flags IsPanReport and IsCephReport. Most properties write through SetProperty
 * with a backing field. The checklist flags from ParametersIdentifiable to CephDiaphragmAdjustOkay
 * and the four Pan and Ceph serial numbers are auto-properties that bypass it. Nothing here
 * computes or validates values; every field, including averages and pass flags, is stored exactly
 * as assigned.
 */
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public class DIN_2D_A_DataModel : BaseReportDataModel
    {
        /// <summary>
        /// KiloVolt values are double? while MilliAmpere values are int?, so a fractional
        /// MilliAmpere value cannot be stored.
        /// </summary>
        private double? _kiloVoltPan;
        private int? _milliAmperePan;
        private bool? _artifactsOkayCeph;
        private bool? _isDosageMeasurementMethodA;
        private double? _kiloVoltCeph;
        private int? _milliAmpereCeph;
        private bool? _slicePositionOkay;
        private bool? _minContrastCeph;
        private bool? _maxContrastCeph;
        private bool? _usefulBeamOkayCeph;
        private bool? _artifactsOkayPan;
        private bool? _maxContrastPan;
        private bool? _usefulBeamOkayPan;
        private bool? _minContrastPan;
        private double? _dosisMeasurment1Pan;
        private double? _imageReceptorDose;
        private double? _dosisMeasurment2Pan;
        private double? _dosisMeasurment3Pan;
        private double? _dosisAvgPan;
        private double? _dosisMeasurment1Ceph;
        private double? _dosisMeasurment2Ceph;
        private double? _dosisMeasurment3Ceph;
        private double? _dosisAvgCeph;
        private string _measurementDevicePan;
        private string _measurementDeviceCeph;
        private bool _isPanReport;
        private bool _isCephReport;
        private bool? _doseDeviationPanOkay;
        private bool? _doseDeviationCephOkay;
        private bool? _exposureSequenceContinous;

        /// <summary>
        /// IsPanReport and IsCephReport are independent non-nullable flags that default to false;
        /// nothing here stops both being true or both false.
        /// </summary>
        public bool IsPanReport
        {
            get => _isPanReport;
            set => SetProperty(ref _isPanReport, value);
        }

        public bool IsCephReport
        {
            get => _isCephReport;
            set => SetProperty(ref _isCephReport, value);
        }

        /// <summary>
        /// These auto-properties skip SetProperty, so assigning them does not go through the
        /// notification path the other setters use.
        /// </summary>
        public bool? ParametersIdentifiable { get; set; }
        public bool? FocalSpotOkay { get; set; }
        public double? TotalFiltration { get; set; }
        public bool? LightLocalizerOkay { get; set; }
        public bool? AssembledCorrectly { get; set; }
        public bool? SetupAidsAvailable { get; set; }
        public bool? PrimaryDiaphragmAdjustOkay { get; set; }
        public bool? CephDiaphragmAdjustOkay { get; set; }

        /// <summary>
        /// Three stored Pan measurements sit next to DosisAvgPan, but the average is not computed
        /// from them here: setting measurements 1, 2 and 3 to 10, 11 and 12 leaves DosisAvgPan null
        /// until it is assigned, for example 11.
        /// </summary>
        public double? DosisMeasurment1Pan
        {
            get => _dosisMeasurment1Pan;
            set => SetProperty(ref _dosisMeasurment1Pan, value);
        }

        /// <summary>
        /// A single image receptor dose that is not split into Pan and Ceph.
        /// </summary>
        public double? ImageReceptorDose
        {
            get => _imageReceptorDose;
            set => SetProperty(ref _imageReceptorDose, value);
        }

        public double? DosisMeasurment2Pan
        {
            get => _dosisMeasurment2Pan;
            set => SetProperty(ref _dosisMeasurment2Pan, value);
        }

        public double? DosisMeasurment3Pan
        {
            get => _dosisMeasurment3Pan;
            set => SetProperty(ref _dosisMeasurment3Pan, value);
        }

        public double? DosisAvgPan
        {
            get => _dosisAvgPan;
            set => SetProperty(ref _dosisAvgPan, value);
        }

        /// <summary>
        /// Same pattern for Ceph: three stored measurements and a separately assigned DosisAvgCeph.
        /// </summary>
        public double? DosisMeasurment1Ceph
        {
            get => _dosisMeasurment1Ceph;
            set => SetProperty(ref _dosisMeasurment1Ceph, value);
        }

        public double? DosisMeasurment2Ceph
        {
            get => _dosisMeasurment2Ceph;
            set => SetProperty(ref _dosisMeasurment2Ceph, value);
        }

        public double? DosisMeasurment3Ceph
        {
            get => _dosisMeasurment3Ceph;
            set => SetProperty(ref _dosisMeasurment3Ceph, value);
        }

        public double? DosisAvgCeph
        {
            get => _dosisAvgCeph;
            set => SetProperty(ref _dosisAvgCeph, value);
        }

        public string MeasurementDevicePan
        {
            get => _measurementDevicePan;
            set => SetProperty(ref _measurementDevicePan, value);
        }

        public string MeasurementDeviceCeph
        {
            get => _measurementDeviceCeph;
            set => SetProperty(ref _measurementDeviceCeph, value);
        }

        /// <summary>
        /// Three-state: null when the measurement method was not recorded, otherwise true for
        /// method A and false when it is not method A.
        /// </summary>
        public bool? IsDosageMeasurementMethodA
        {
            get => _isDosageMeasurementMethodA;
            set => SetProperty(ref _isDosageMeasurementMethodA, value);
        }

        /// <summary>
        /// Stored pass results; no tolerance check against the dose values happens in this class.
        /// </summary>
        public bool? DoseDeviationPanOkay
        {
            get => _doseDeviationPanOkay;
            set => SetProperty(ref _doseDeviationPanOkay, value);
        }

        public bool? DoseDeviationCephOkay
        {
            get => _doseDeviationCephOkay;
            set => SetProperty(ref _doseDeviationCephOkay, value);
        }

        /// <summary>
        /// These are separate from the inherited SNoSensor and SNoPhantom, so setting SNoSensorPan
        /// leaves SNoSensor unchanged. All four are auto-properties without SetProperty.
        /// </summary>
        public string SNoSensorPan { get; set; }

        public string SNoSensorCeph { get; set; }

        public string SNoPhantomPan { get; set; }

        public string SNoPhantomCeph { get; set; }

        /// <summary>
        /// Image quality checks for Pan and then for Ceph; each stays null until it is recorded.
        /// </summary>
        public bool? MinContrastPan
        {
            get => _minContrastPan;
            set => SetProperty(ref _minContrastPan, value);
        }

        public bool? UsefulBeamOkayPan
        {
            get => _usefulBeamOkayPan;
            set => SetProperty(ref _usefulBeamOkayPan, value);
        }

        public bool? MaxContrastPan
        {
            get => _maxContrastPan;
            set => SetProperty(ref _maxContrastPan, value);
        }

        public bool? ArtifactsOkayPan
        {
            get => _artifactsOkayPan;
            set => SetProperty(ref _artifactsOkayPan, value);
        }

        public bool? MinContrastCeph
        {
            get => _minContrastCeph;
            set => SetProperty(ref _minContrastCeph, value);
        }

        public bool? MaxContrastCeph
        {
            get => _maxContrastCeph;
            set => SetProperty(ref _maxContrastCeph, value);
        }

        public bool? UsefulBeamOkayCeph
        {
            get => _usefulBeamOkayCeph;
            set => SetProperty(ref _usefulBeamOkayCeph, value);
        }

        public bool? ArtifactsOkayCeph
        {
            get => _artifactsOkayCeph;
            set => SetProperty(ref _artifactsOkayCeph, value);
        }

        public int? MilliAmperePan
        {
            get => _milliAmperePan;
            set => SetProperty(ref _milliAmperePan, value);
        }

        public double? KiloVoltPan
        {
            get => _kiloVoltPan;
            set => SetProperty(ref _kiloVoltPan, value);
        }

        public double? KiloVoltCeph
        {
            get => _kiloVoltCeph;
            set => SetProperty(ref _kiloVoltCeph, value);
        }

        public int? MilliAmpereCeph
        {
            get => _milliAmpereCeph;
            set => SetProperty(ref _milliAmpereCeph, value);
        }

        public bool? SlicePositionOkay
        {
            get => _slicePositionOkay;
            set => SetProperty(ref _slicePositionOkay, value);
        }

        /// <summary>
        /// Three-state like the other checks, with null meaning the check was not recorded.
        /// </summary>
        public bool? ExposureSequenceContinous
        {
            get => _exposureSequenceContinous;
            set => SetProperty(ref _exposureSequenceContinous, value);
        }
    }
}
