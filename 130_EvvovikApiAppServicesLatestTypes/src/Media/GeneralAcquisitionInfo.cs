/*
 * Collects device and exposure details of one acquisition. Each value-type member is nullable, so
 * null marks a detail that was not supplied and stays apart from zero; strings follow the same
 * rule. Units are not fixed by this type, and ExposureTime, XRayTubeCurrent, TripodPosition and
 * ForheadBrace are integers while dose and voltage are doubles.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class GeneralAcquisitionInfo
    {
        public DateTime? AcquisitionDateTime { get; set; }
        public string Hardware { get; set; }
        public string DeviceDriverSoftwareVersion { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public string ImageProcessingSoftwareVersion { get; set; }
        public string Vendor { get; set; }
        public double? ImageAreaDoseProduct { get; set; }
        public int? ExposureTime { get; set; }
        public int? XRayTubeCurrent { get; set; }
        public double? XRayTubeVoltage { get; set; }
        public int? TripodPosition { get; set; }
        public TempleWidthEnum? TempleWidth { get; set; }
        public int? ForheadBrace { get; set; }
        public JawFormEnum? JawForm { get; set; }
        public int? SequenceId { get; set; }
        public string CameraSerial { get; set; }
        public bool? AcquisitionWasInterrupted { get; set; }
        public string DeviceSerial { get; set; }
        public string TubeSerial { get; set; }
        public string DiaphragmSerial { get; set; }
    }
}
