using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Gets general informations for dose tracking.
    /// Known as PanHeads or Jaws.
    /// </summary>
    public class GeneralAcquisitionInfo
    {
        /// <summary>
        /// Acquisition date and time.
        /// </summary>
        public Nullable<DateTime> AcquisitionDateTime { get; set; }
        /// <summary>
        /// Hardware information, include vendor and type.
        /// </summary>
        public string Hardware { get; set; }

        /// <summary>
        /// Device driver software version.
        /// </summary>
        public string DeviceDriverSoftwareVersion { get; set; }

        /// <summary>
        /// Device firmware version.
        /// </summary>
        public string DeviceFirmwareVersion { get; set; }

        /// <summary>
        /// Image processing software version.
        /// </summary>
        public string ImageProcessingSoftwareVersion { get; set; }

        /// <summary>
        /// Device vendor.
        /// </summary>
        public string Vendor { get; set; }

        /// <summary>
        /// Image area dose.
        /// DAP
        /// </summary>
        public Nullable<double> ImageAreaDoseProduct { get; set; }

        /// <summary>
        /// Exposure time.
        /// In ms.
        /// </summary>
        public Nullable<int> ExposureTime { get; set; }

        /// <summary>
        /// X-ray tube current.
        /// In mA.
        /// </summary>
        public Nullable<int> XRayTubeCurrent { get; set; }

        /// <summary>
        /// X-ray tube voltage.
        /// In kV.
        /// </summary>
        public Nullable<double> XRayTubeVoltage { get; set; }

        /// <summary>
        /// Tripod position.
        /// Only for Pan head.
        /// </summary>
        public Nullable<int> TripodPosition { get; set; }

        /// <summary>
        /// Temple width.
        /// Only for Pan head.
        /// </summary>
        public Nullable<TempleWidthEnum> TempleWidth { get; set; }

        /// <summary>
        /// Forhead brace.
        /// Only for Pan head.
        /// </summary>
        public Nullable<int> ForheadBrace { get; set; }

        /// <summary>
        /// Jaw form.
        /// Only for Pan head.
        /// </summary>
        public Nullable<JawFormEnum> JawForm { get; set; }

        /// <summary>
        /// Sequence id for multiple scan.
        /// </summary>
        public Nullable<int> SequenceId { get; set; }

        /// <summary>
        /// Camera serial number of device holding camera.
        /// </summary>
        public string CameraSerial { get; set; }
        /// <summary>
        /// Acquisition was ended with Interrupt.
        /// </summary>
        public Nullable<bool> AcquisitionWasInterrupted { get; set; }
        /// <summary>
        /// Device (basic unit) serial number 
        /// </summary>
        public string DeviceSerial { get; set; }
        /// <summary>
        /// Tube serial number
        /// </summary>
        public string TubeSerial { get; set; }
        /// <summary>
        /// Diaphragm serial number
        /// </summary>
        public string DiaphragmSerial { get; set; }
    }
}
