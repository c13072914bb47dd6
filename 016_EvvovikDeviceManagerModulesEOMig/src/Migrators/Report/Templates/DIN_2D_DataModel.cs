/*
 * Carries the image-quality checks of a 2D report in Pan and Ceph pairs, plus per-side sensor and
 * phantom serial numbers and an image title and take type. The side-specific serial numbers and
 * checks write through SetProperty, while IsPanReport and IsCephReport are plain auto-properties.
 * ToString flattens a selection of base and own fields into one bracketed line.
 */
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public class DIN_2D_DataModel : BaseReportDataModel
    {
        private string _sNoPhantomCeph;
        private bool? _minContrastPan;
        private bool? _maxContrastPan;
        private string _sNoPhantomPan;
        private string _sNoSensorCeph;
        private string _sNoSensorPan;
        private bool? _usefulBeamOkayPan;
        private bool? _artifactsOkayPan;
        private bool? _artifactsOkayCeph;
        private bool? _usefulBeamOkayCeph;
        private bool? _maxContrastCeph;
        private bool? _minContrastCeph;
        private string _imageTitle;
        private string _imageTakeType;

        /// <summary>
        /// Pan and Ceph serial numbers are stored apart from the inherited SNoSensor and
        /// SNoPhantom, so setting one leaves the other unchanged.
        /// </summary>
        public string SNoSensorPan
        {
            get => _sNoSensorPan;
            set => SetProperty(ref _sNoSensorPan, value);
        }

        public string SNoSensorCeph
        {
            get => _sNoSensorCeph;
            set => SetProperty(ref _sNoSensorCeph, value);
        }

        public string SNoPhantomPan
        {
            get => _sNoPhantomPan;
            set => SetProperty(ref _sNoPhantomPan, value);
        }

        public string SNoPhantomCeph
        {
            get => _sNoPhantomCeph;
            set => SetProperty(ref _sNoPhantomCeph, value);
        }

        public bool? MinContrastPan
        {
            get => _minContrastPan;
            set => SetProperty(ref _minContrastPan, value);
        }

        public bool? MaxContrastPan
        {
            get => _maxContrastPan;
            set => SetProperty(ref _maxContrastPan, value);
        }

        public bool? UsefulBeamOkayPan
        {
            get => _usefulBeamOkayPan;
            set => SetProperty(ref _usefulBeamOkayPan, value);
        }

        public bool? ArtifactsOkayPan
        {
            get => _artifactsOkayPan;
            set => SetProperty(ref _artifactsOkayPan, value);
        }

        public bool? ArtifactsOkayCeph
        {
            get => _artifactsOkayCeph;
            set => SetProperty(ref _artifactsOkayCeph, value);
        }

        public bool? UsefulBeamOkayCeph
        {
            get => _usefulBeamOkayCeph;
            set => SetProperty(ref _usefulBeamOkayCeph, value);
        }

        public bool? MaxContrastCeph
        {
            get => _maxContrastCeph;
            set => SetProperty(ref _maxContrastCeph, value);
        }

        public bool? MinContrastCeph
        {
            get => _minContrastCeph;
            set => SetProperty(ref _minContrastCeph, value);
        }

        public string ImageTitle
        {
            get => _imageTitle;
            set => SetProperty(ref _imageTitle, value);
        }

        public string ImageTakeType
        {
            get => _imageTakeType;
            set => SetProperty(ref _imageTakeType, value);
        }

        /// <summary>
        /// Auto-properties, so unlike the properties above they skip SetProperty; both default to
        /// false and are independent of each other.
        /// </summary>
        public bool IsPanReport { get; set; }
        public bool IsCephReport { get; set; }

        /// <summary>
        /// Lists name and value pairs in a fixed order. It includes SNoSensorPan but not
        /// SNoSensorCeph, and it leaves out the device names, ExecutionDate, Operator, SNoSensor,
        /// SNoPhantom, DentalDepot and the two report flags. A null value prints as nothing after
        /// the colon and a bool? prints True or False, so MinContrastPan = true with ImageTitle =
        /// null yields "MinContrastPan: True" and "ImageTitle: ".
        /// </summary>
        public override string ToString()
        {
            return $"[{nameof(SNoCompleteUnit)}: {SNoCompleteUnit}, {nameof(SNoGenerator)}: {SNoGenerator}, {nameof(SNoSensorPan)}: {SNoSensorPan}, {nameof(SNoTube)}: {SNoTube}, {nameof(SNoPhantomPan)}: {SNoPhantomPan}, {nameof(SNoPhantomCeph)}: {SNoPhantomCeph}, {nameof(MinContrastPan)}: {MinContrastPan}, {nameof(MaxContrastPan)}: {MaxContrastPan}, {nameof(UsefulBeamOkayPan)}: {UsefulBeamOkayPan}, {nameof(ArtifactsOkayPan)}: {ArtifactsOkayPan}, {nameof(MonitorChecked)}: {MonitorChecked}, {nameof(Comment)}: {Comment}, {nameof(TesterName)}: {TesterName}, {nameof(ArtifactsOkayCeph)}: {ArtifactsOkayCeph}, {nameof(UsefulBeamOkayCeph)}: {UsefulBeamOkayCeph}, {nameof(MaxContrastCeph)}: {MaxContrastCeph}, {nameof(MinContrastCeph)}: {MinContrastCeph}, {nameof(ImageTitle)}: {ImageTitle}, {nameof(ImageTakeType)}: {ImageTakeType}]";
        }
    }
}
