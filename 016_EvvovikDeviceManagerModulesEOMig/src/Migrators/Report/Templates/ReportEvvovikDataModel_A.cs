
/*
 * Extends the evaluation model with dose and kV measurements and numbered checklist items 1_1 to
 * 1_7. Every property with a backing field is written through the inherited SetProperty.
 * DoseExposureTime and the two dose bounds are auto-properties that bypass SetProperty. Nothing in
 * this class derives a value: averages and in-bounds flags hold exactly what was assigned, so the
 * code filling the model must compute them.
 */
namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public class ReportEvvovikDataModel_A : ReportEvvovikDataModel_C
    {
        /// <summary>
        /// The digit suffixes on these fields match the _1_x suffixes of the properties they back;
        /// for example, _focalSpot12 backs FocalSpot_1_2.
        /// </summary>
        private bool? _assembledCorrectly15;
        private bool? _calibrationOkay17;
        private double? _doseAvg;
        /// <summary>
        /// Non-nullable, so DoseAvgInBounds reads false until it is assigned. The nullable
        /// checklist values instead start as null.
        /// </summary>
        private bool _doseAvgInBounds;
        private double? _doseMeasurement1;
        private double? _doseMeasurement2;
        private double? _doseMeasurement3;
        private bool? _focalSpot12;
        private bool? _lightLocalizerOkay14;
        private string _measurementDevice;
        private string _measurementDeviceTubeKv;
        private bool? _parametersIdentifiable11;
        private bool? _setupAidsAvailable16;
        private double? _totalFiltration13;
        private double? _kvMeasurement1;
        private bool _kvAvgInBounds;
        private bool _firstInstallation;
        private double? _kvMeasurement2;
        private double? _kvMeasurement3;
        private double? _kvMeasurementAvg;

        public string MeasurementDevice
        {
            get => _measurementDevice;
            set => SetProperty(ref _measurementDevice, value);
        }

        /// <summary>
        /// Not computed from DoseMeasurement1 to DoseMeasurement3, so setting a measurement leaves
        /// DoseAvg unchanged.
        /// </summary>
        public double? DoseAvg
        {
            get => _doseAvg;
            set => SetProperty(ref _doseAvg, value);
        }

        public double? DoseMeasurement1
        {
            get => _doseMeasurement1;
            set => SetProperty(ref _doseMeasurement1, value);
        }

        public double? DoseMeasurement2
        {
            get => _doseMeasurement2;
            set => SetProperty(ref _doseMeasurement2, value);
        }

        public double? DoseMeasurement3
        {
            get => _doseMeasurement3;
            set => SetProperty(ref _doseMeasurement3, value);
        }

        /// <summary>
        /// Auto-property, so assigning it does not go through SetProperty.
        /// </summary>
        public int DoseExposureTime { get; set; }

        /// <summary>
        /// Not compared with DoseAvgLowerBound and DoseAvgUpperBound here; it holds whatever was
        /// last assigned.
        /// </summary>
        public bool DoseAvgInBounds
        {
            get => _doseAvgInBounds;
            set => SetProperty(ref _doseAvgInBounds, value);
        }

        /// <summary>
        /// Both bounds are plain auto-properties and default to 0 until set.
        /// </summary>
        public double DoseAvgUpperBound { get; set; }
        public double DoseAvgLowerBound { get; set; }


        /// <summary>
        /// Nullable, so null stays distinct from false for each checklist item from 1_1 to 1_7.
        /// </summary>
        public bool? ParametersIdentifiable_1_1
        {
            get => _parametersIdentifiable11;
            set => SetProperty(ref _parametersIdentifiable11, value);
        }

        public bool? FocalSpot_1_2
        {
            get => _focalSpot12;
            set => SetProperty(ref _focalSpot12, value);
        }

        /// <summary>
        /// The only numeric value among the 1_x checklist items.
        /// </summary>
        public double? TotalFiltration_1_3
        {
            get => _totalFiltration13;
            set => SetProperty(ref _totalFiltration13, value);
        }

        public bool? LightLocalizerOkay_1_4
        {
            get => _lightLocalizerOkay14;
            set => SetProperty(ref _lightLocalizerOkay14, value);
        }

        public bool? AssembledCorrectly_1_5
        {
            get => _assembledCorrectly15;
            set => SetProperty(ref _assembledCorrectly15, value);
        }

        public bool? SetupAidsAvailable_1_6
        {
            get => _setupAidsAvailable16;
            set => SetProperty(ref _setupAidsAvailable16, value);
        }

        public bool? CalibrationOkay_1_7
        {
            get => _calibrationOkay17;
            set => SetProperty(ref _calibrationOkay17, value);
        }

        public string MeasurementDeviceTubeKv
        {
            get => _measurementDeviceTubeKv;
            set => SetProperty(ref _measurementDeviceTubeKv, value);
        }

        // Erste Installation angehakt?
        public bool FirstInstallation
        {
            get => _firstInstallation;
            set => SetProperty(ref _firstInstallation, value);
        }

        public double? KvMeasurement1
        {
            get => _kvMeasurement1;
            set => SetProperty(ref _kvMeasurement1, value);
        }

        public double? KvMeasurement2
        {
            get => _kvMeasurement2;
            set => SetProperty(ref _kvMeasurement2, value);
        }

        public double? KvMeasurement3
        {
            get => _kvMeasurement3;
            set => SetProperty(ref _kvMeasurement3, value);
        }

        /// <summary>
        /// Stored as assigned and not averaged from KvMeasurement1 to KvMeasurement3 in this class.
        /// </summary>
        public double? KvMeasurementAvg
        {
            get => _kvMeasurementAvg;
            set => SetProperty(ref _kvMeasurementAvg, value);
        }

        /// <summary>
        /// Like DoseAvgInBounds, this is a stored flag that defaults to false.
        /// </summary>
        public bool KvAvgInBounds
        {
            get => _kvAvgInBounds;
            set => SetProperty(ref _kvAvgInBounds, value);
        }
    }
}
