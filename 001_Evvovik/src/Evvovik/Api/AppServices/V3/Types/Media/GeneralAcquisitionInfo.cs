using System;

namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Acquisition metadata where every field is nullable or a reference, so null means the value
    /// was not reported rather than zero.
    /// </summary>
    public class GeneralAcquisitionInfo
    {
        #region Fields

        private DateTime? _acquisitionDateTime;
        private string _hardware;
        private string _deviceDriverSoftwareVersion;
        private string _deviceFirmwareVersion;
        private string _imageProcessingSoftwareVersion;
        private string _vendor;
        private double? _imageAreaDoseProduct;
        private int? _exposureTime;
        private int? _xRayTubeCurrent;
        private double? _xRayTubeVoltage;
        private int? _tripodPosition;
        private TempleWidthEnum? _templeWidth;
        private int? _foreheadBrace;
        private JawFormEnum? _jawForm;
        private int? _sequenceId;
        private string _cameraSerial;
        private bool? _acquisitionWasInterrupted;
        private string _deviceSerial;
        private string _tubeSerial;
        private string _diaphragmSerial;

        #endregion

        #region Properties
        /// <summary>
        /// Acquisition Date Time as ISO 8601 in UTC
        /// </summary>
        public DateTime? AcquisitionDateTime
        {
            // The value is kept exactly as given; nothing here converts it to UTC or checks its
            // Kind.
            get => _acquisitionDateTime;
            set => _acquisitionDateTime = value;
        }

        /// <summary>
        /// Hardware Version of used pan
        /// </summary>
        public string Hardware
        {
            get => _hardware;
            set => _hardware = value;
        }

        /// <summary>
        /// Software version of device driver module
        /// </summary>
        public string DeviceDriverSoftwareVersion
        {
            get => _deviceDriverSoftwareVersion;
            set => _deviceDriverSoftwareVersion = value;
        }

        /// <summary>
        /// firmware version of X-Ray generator 
        /// </summary>
        public string DeviceFirmwareVersion
        {
            get => _deviceFirmwareVersion;
            set => _deviceFirmwareVersion = value;
        }
        /// <summary>
        /// Software version of image processing
        /// </summary>
        public string ImageProcessingSoftwareVersion
        {
            get => _imageProcessingSoftwareVersion;
            set => _imageProcessingSoftwareVersion = value;
        }
        /// <summary>
        /// Vendor string. Should be identical to device module vendor or x-ray module
        /// </summary>
        public string Vendor
        {
            get => _vendor;
            set => _vendor = value;
        }
        /// <summary>
        /// Image dose product (mGy*mm²)
        /// </summary>
        public double? ImageAreaDoseProduct
        {
            // Unit is mGy*mm²; a value given in other units has to be converted before it is
            // stored, since nothing here checks it.
            get => _imageAreaDoseProduct;
            set => _imageAreaDoseProduct = value;
        }

        /// <summary>
        /// Exposure Time (us)
        /// </summary>
        public int? ExposureTime
        {
            // Whole microseconds, so 12.5 ms is stored as 12500.
            get => _exposureTime;
            set => _exposureTime = value;
        }

        /// <summary>
        /// X-Ray Tube Current (uA)
        /// </summary>
        public int? XRayTubeCurrent
        {
            // Whole microamperes, so a tube current of 8 mA is stored as 8000.
            get => _xRayTubeCurrent;
            set => _xRayTubeCurrent = value;
        }

        /// <summary>
        /// X-Ray Tube Voltage (V)
        /// </summary>
        public double? XRayTubeVoltage
        {
            // Volts rather than kilovolts, so a tube voltage of 70 kV is stored as 70000.
            get => _xRayTubeVoltage;
            set => _xRayTubeVoltage = value;
        }
        /// <summary>
        /// Tripod Position
        /// Sensors Evvovik code 3546272
        /// </summary>
        public int? TripodPosition
        {
            get => _tripodPosition;
            set => _tripodPosition = value;
        }

        /// <summary>
        /// Temple Width
        /// Sensors Evvovik code 3556827 
        /// </summary>
        public TempleWidthEnum? TempleWidth
        {
            get => _templeWidth;
            set => _templeWidth = value;
        }

        /// <summary>
        /// Forehead Brace
        /// Sensors Evvovik code 3562666
        /// </summary>
        public int? ForheadBrace
        {
            // The property is spelled ForheadBrace while its field is _foreheadBrace; renaming
            // either one changes the public or serialized name.
            get => _foreheadBrace;
            set => _foreheadBrace = value;
        }

        /// <summary>
        /// JawForm
        /// Sensors Evvovik code 3578618
        /// </summary>
        public JawFormEnum? JawForm
        {
            get => _jawForm;
            set => _jawForm = value;
        }

        /// <summary>
        /// Sequence Id
        /// Identifies to which left right pair of acquisitions (VM, PA, LR, BI) the current image belongs.
        /// SequenceID is incremented for each new clinical procedure of acquired images.
        /// Evvovik code 35148610 
        /// </summary>
        public int? SequenceId
        {
            // Acquisitions that share one Id belong to the same pair; nothing here assigns or
            // increments it.
            get => _sequenceId;
            set => _sequenceId = value;
        }

        /// <summary>
        /// Ccamera Serial Number
        /// </summary>
        public string CameraSerial
        {
            get => _cameraSerial;
            set => _cameraSerial = value;
        }

        /// <summary>
        /// If the image was acquired in a truncated mode.
        /// </summary>
        public bool? AcquisitionWasInterrupted
        {
            // Null means not reported, which is different from false.
            get => _acquisitionWasInterrupted;
            set => _acquisitionWasInterrupted = value;
        }
        /// <summary>
        /// Device Serial Number
        /// </summary>
        public string DeviceSerial
        {
            get => _deviceSerial;
            set => _deviceSerial = value;
        }

        /// <summary>
        /// X-Ray Tube Serial Number
        /// </summary>
        public string TubeSerial
        {
            get => _tubeSerial;
            set => _tubeSerial = value;
        }
        /// <summary>
        /// X-Ray Diaphram Serial Number
        /// </summary>
        public string DiaphragmSerial
        {
            get => _diaphragmSerial;
            set => _diaphragmSerial = value;
        }

        #endregion
    }
}
