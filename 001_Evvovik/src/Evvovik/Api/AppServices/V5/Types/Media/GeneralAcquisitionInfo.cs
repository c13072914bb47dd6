using System;
using Evvovik.Api.AppServices.Latest.Types.Media;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
	/// <summary>
	/// Represents general acquisition information
	/// </summary>
	public class GeneralAcquisitionInfo
	{
		/// <summary>
		/// Gets or sets the acquisition date time.
		/// </summary>
		/// <value>
		/// The acquisition date time.
		/// </value>
		public DateTime? AcquisitionDateTime { get; set; }

		/// <summary>
		/// Gets or sets the hardware.
		/// </summary>
		/// <value>
		/// The hardware.
		/// </value>
		public string Hardware { get; set; }

		/// <summary>
		/// Gets or sets the device driver software version.
		/// </summary>
		/// <value>
		/// The device driver software version.
		/// </value>
		public string DeviceDriverSoftwareVersion { get; set; }

		/// <summary>
		/// Gets or sets the device firmware version.
		/// </summary>
		/// <value>
		/// The device firmware version.
		/// </value>
		public string DeviceFirmwareVersion { get; set; }

		/// <summary>
		/// Gets or sets the image processing software version.
		/// </summary>
		/// <value>
		/// The image processing software version.
		/// </value>
		public string ImageProcessingSoftwareVersion { get; set; }

		/// <summary>
		/// Gets or sets the vendor.
		/// </summary>
		/// <value>
		/// The vendor.
		/// </value>
		public string Vendor { get; set; }

		/// <summary>
		/// Gets or sets the image area dose product.
		/// </summary>
		/// <value>
		/// The image area dose product.
		/// </value>
		public double? ImageAreaDoseProduct { get; set; }

		/// <summary>
		/// Gets or sets the exposure time.
		/// </summary>
		/// <value>
		/// The exposure time.
		/// </value>
		public int? ExposureTime { get; set; }

		/// <summary>
		/// Gets or sets the x ray tube current.
		/// </summary>
		/// <value>
		/// The x ray tube current.
		/// </value>
		public int? XRayTubeCurrent { get; set; }

		/// <summary>
		/// Gets or sets the x ray tube voltage.
		/// </summary>
		/// <value>
		/// The x ray tube voltage.
		/// </value>
		public double? XRayTubeVoltage { get; set; }

		/// <summary>
		/// Gets or sets the tripod position.
		/// </summary>
		/// <value>
		/// The tripod position.
		/// </value>
		public int? TripodPosition { get; set; }

		/// <summary>
		/// Gets or sets the width of the temple.
		/// </summary>
		/// <value>
		/// The width of the temple.
		/// </value>
		public TempleWidthEnum? TempleWidth { get; set; }

		/// <summary>
		/// Gets or sets the forehead brace.
		/// </summary>
		/// <value>
		/// The forehead brace.
		/// </value>
		public int? ForheadBrace { get; set; }

		/// <summary>
		/// Gets or sets the jaw form.
		/// </summary>
		/// <value>
		/// The jaw form.
		/// </value>
		public JawFormEnum? JawForm { get; set; }

		/// <summary>
		/// Gets or sets the sequence identifier.
		/// </summary>
		/// <value>
		/// The sequence identifier.
		/// </value>
		public int? SequenceId { get; set; }

		/// <summary>
		/// Gets or sets the camera serial.
		/// </summary>
		/// <value>
		/// The camera serial.
		/// </value>
		public string CameraSerial { get; set; }

		/// <summary>
		/// Gets or sets a value whether the acquisition was interrupted.
		/// </summary>
		/// <value>
		/// The acquisition was interrupted.
		/// </value>
		public bool? AcquisitionWasInterrupted { get; set; }

		/// <summary>
		/// Gets or sets the device serial.
		/// </summary>
		/// <value>
		/// The device serial.
		/// </value>
		public string DeviceSerial { get; set; }

		/// <summary>
		/// Gets or sets the tube serial.
		/// </summary>
		/// <value>
		/// The tube serial.
		/// </value>
		public string TubeSerial { get; set; }

		/// <summary>
		/// Gets or sets the diaphragm serial.
		/// </summary>
		/// <value>
		/// The diaphragm serial.
		/// </value>
		public string DiaphragmSerial { get; set; }
	}
}
