using System;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
	/// <summary>
	/// Information about the scene in which the image was taken:
	/// where in the world, during what time, with regards 
	/// to the camera.
	/// </summary>
	public class GeneralAcquisitionInfo
	{
		/// <summary>
		/// Every acquisition value is nullable, so "not reported" stays distinct from a real zero
		/// or false. Do not change these fields to non-nullable types, or missing values will turn
		/// into 0, false or DateTime.MinValue.
		/// </summary>
		private DateTime? _acquisitionDateTime;
		private string _hardware;
		private string _deviceDriverSoftwareVersion;
		private string _deviceFirmwareVersion;
		private string _imageProcessingSoftwareVersion;
		private string _vendor;
		private double? _imageAreaDoseProduct;
		private int? _exposureTime;
		private int? _xrayTubeCurrent;
		private double? _xrayTubeVoltage;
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

		/// <summary>
		/// Date and time when the acquisition was started
		/// </summary>
		public DateTime? AcquisitionDateTime
		{
			get { return _acquisitionDateTime; }
			set { _acquisitionDateTime = value; }
		}

		/// <summary>
		/// Hardware version
		/// </summary>
		public string Hardware
		{
			get { return _hardware; }
			set { _hardware = value; }
		}

		/// <summary>
		/// Driver software version
		/// </summary>
		public string DeviceDriverSoftwareVersion
		{
			get { return _deviceDriverSoftwareVersion; }
			set { _deviceDriverSoftwareVersion = value; }
		}

		/// <summary>
		/// Device firmware version
		/// </summary>
		public string DeviceFirmwareVersion
		{
			get { return _deviceFirmwareVersion; }
			set { _deviceFirmwareVersion = value; }
		}

		/// <summary>
		/// Processing software version
		/// </summary>
		public string ImageProcessingSoftwareVersion
		{
			get { return _imageProcessingSoftwareVersion; }
			set { _imageProcessingSoftwareVersion = value; }
		}


		public string Vendor
		{
			get { return _vendor; }
			set { _vendor = value; }
		}

		public double? ImageAreaDoseProduct
		{
			get { return _imageAreaDoseProduct; }
			set { _imageAreaDoseProduct = value; }
		}

		public int? ExposureTime
		{
			get { return _exposureTime; }
			set { _exposureTime = value; }
		}

		public int? XRayTubeCurrent
		{
			get { return _xrayTubeCurrent; }
			set { _xrayTubeCurrent = value; }
		}

		public double? XRayTubeVoltage
		{
			get { return _xrayTubeVoltage; }
			set { _xrayTubeVoltage = value; }
		}

		public int? TripodPosition
		{
			get { return _tripodPosition; }
			set { _tripodPosition = value; }
		}
		
		public TempleWidthEnum? TempleWidth
		{
			get { return _templeWidth; }
			set { _templeWidth = value; }
		}

		/// <summary>
		/// The public member name is spelled differently from its backing field. Renaming it
		/// changes the public contract, while the field can be renamed freely.
		/// </summary>
		public int? ForheadBrace
		{
			get { return _foreheadBrace; }
			set { _foreheadBrace = value; }
		}

		public JawFormEnum? JawForm
		{
			get { return _jawForm; }
			set { _jawForm = value; }
		}

		public int? SequenceId
		{
			get { return _sequenceId; }
			set { _sequenceId = value; }
		}

		public string CameraSerial
		{
			get { return _cameraSerial; }
			set { _cameraSerial = value; }
		}

		/// <summary>
		/// Null means the interruption state was not reported, which is different from false.
		/// </summary>
		public bool? AcquisitionWasInterrupted 
		{
			get { return _acquisitionWasInterrupted; }
			set { _acquisitionWasInterrupted = value; }
		}

		public string DeviceSerial
		{
			get { return _deviceSerial; }
			set { _deviceSerial = value; }
		}

		public string TubeSerial
		{
			get { return _tubeSerial; }
			set { _tubeSerial = value; }
		}

		public string DiaphragmSerial
		{
			get { return _diaphragmSerial; }
			set { _diaphragmSerial = value; }
		}
    
	}

	/// <summary>
	/// Pixel dimensions and format of an image. Width and height are non-nullable and read 0 until
	/// set, while the physical pixel sizes are null when unknown.
	/// </summary>
	public class ImageHeader
	{
		private int _pixelWidth;
		private int _pixelHeight;
		private PixelFormat _pixelFormat;
		private double? _physicalPixelSizeX;
		private double? _physicalPixelSizeY;

		public int PixelWidth
		{
			get { return _pixelWidth; }
			set { _pixelWidth = value; }
		}

		public int PixelHeight
		{
			get { return _pixelHeight; }
			set { _pixelHeight = value; }
		}

		public PixelFormat PixelFormat
		{
			get { return _pixelFormat; }
			set { _pixelFormat = value; }
		}

		/// <summary>
		/// X and Y are kept apart, so pixels need not be square. Either size may be null on its
		/// own.
		/// </summary>
		public double? PhysicalPixelSizeX
		{
			get { return _physicalPixelSizeX; }
			set { _physicalPixelSizeX = value; }
		}

		public double? PhysicalPixelSizeY
		{
			get { return _physicalPixelSizeY; }
			set { _physicalPixelSizeY = value; }
		}
	}

    /// <summary>
    /// How the image will most likely be used in image processsing
    /// </summary>
    public class ImageProcessingHints
    {
        public ImageProcessingHints()
        {
            // FilterInfos starts as an empty array, so a new instance never returns null here. The
            // setter still accepts null, so readers cannot rely on a non-null value after
            // assignment.
            FilterInfos = new FilterInfo[0];
        }
        private double? _brightness;
        private double? _contrast;
        private FilterInfo[] _filterInfos;

        /// <summary>
        /// Camera brightness setting
        /// </summary>
        public double? Brightness
        {
            get { return _brightness; }
            set { _brightness = value; }
        }

        /// <summary>
        /// Camera contrast setting
        /// </summary>
        public double? Contrast
        {
            get { return _contrast; }
            set { _contrast = value; }
        }

        /// <summary>
        /// The getter returns the array reference itself. Changing its elements changes this
        /// instance's hints too.
        /// </summary>
        public FilterInfo[] FilterInfos
        {
            get { return _filterInfos; }
            set { _filterInfos = value; }
        }
    }
	
	/// <summary>
	/// Static meta information about a media object (image or video).
	/// A media object corresponds to what is called an "instance" in DICOM.
	/// A domain besides medical image acquisition may define more
	/// specific media types (like DICOM image) to add more of their 
	/// specific information.
	/// </summary>
	public class MediaInfo
	{
		/// <summary>
		/// ImageNumber defaults to 0, so unset images tie in ordering with an image explicitly
		/// numbered 0.
		/// </summary>
		private int _imageNumber;
		/// <summary>
		/// Id is not generated here. It stays Guid.Empty until a caller assigns one.
		/// </summary>
		private Guid _id;
		private long _containerHash;
		private string _name;
		/// <summary>
		/// CreationTimeStamp is not nullable, unlike AcquisitionDateTime, and reads
		/// DateTime.MinValue until set.
		/// </summary>
		private DateTime _creationTimeStamp;
		private DescriptorInfo _descriptor;
		private bool _isXRay;
		/// <summary>
		/// Unlike FilterInfos, AnatomicRegions and Findings have no initializer and stay null until
		/// set. Consumers must handle null as well as empty.
		/// </summary>
		private string[] _anatomicRegions;
		private FindingInfo[] _findings;
		private string _previewImageUrl;
		private string _url;
		private string _acquisitionInfoUrl;

		/// <summary>
		/// Specifies the order (not a timestamp) in which the image was taken. 
		/// ImageNumber is the property that controls the order in which the images are
		/// shown in the user interface.
		/// </summary>
		public int ImageNumber
		{
			get { return _imageNumber; }
			set { _imageNumber = value; }
		}

		public Guid Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// With the help of this hash, the client can determine
		/// whether the metadata is stale or current without explicit time stamps 
		/// and clock synchronisation.
		/// </summary>
		public long ContainerHash 
		{
			// Nothing here computes the hash; it only carries what the producer assigned. A client
			// compares it for equality with an earlier value, and any difference means the
			// metadata changed.
			get { return _containerHash; }
			set { _containerHash = value; }
		}

		public string Name 
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// The moment the image was created
		/// </summary>
		public DateTime CreationTimeStamp 
		{
			get { return _creationTimeStamp; }
			set { _creationTimeStamp = value; }
		}

		public DescriptorInfo Descriptor 
		{
			get { return _descriptor; }
			set { _descriptor = value; }
		}

		/// <summary>
		/// IsXRay defaults to false, so an unset value cannot be told apart from a non-X-ray image.
		/// </summary>
		public bool IsXRay
		{
			get { return _isXRay; }
			set { _isXRay = value; }
		}

		/// <summary>
		/// The array reference is returned, not a copy. Element changes made by a caller are
		/// visible to every holder of this MediaInfo.
		/// </summary>
		public string[] AnatomicRegions
		{
			get { return _anatomicRegions; }
			set { _anatomicRegions = value; }
		}

		
		public FindingInfo[] Findings
		{
			get { return _findings; }
			set { _findings = value; }
		}

		public string PreviewImageUrl 
		{
			get { return _previewImageUrl; }
			set { _previewImageUrl = value; }
		}

		public string Url 
		{
			get { return _url; }
			set { _url = value; }
		}

		public string AcquisitionInfoUrl 
		{
			get { return _acquisitionInfoUrl; }
			set { _acquisitionInfoUrl = value; }
		}

	}

	/// <summary>
	/// Describes a line / plane (== vector) that through the center of a 
	/// camera lens serves as a split between left / right or up / down 
	/// visual halves in the acquisition image.
	/// </summary>
	public class OrientationMarker
	{
		/// <summary>
		/// This should always be an index of a char in a list.
		/// Currently, every application using these markers and texts 
		/// have their own list.
		/// </summary>
		private string _lRMark;
		private Alignment2D _logicalPosition;

		/// <summary>
		/// The value is a plain string and is stored as given, with no check against any list.
		/// </summary>
		public string LRMark
		{
			get { return _lRMark; }
			set { _lRMark = value; }
		}

		/// <summary>
		/// If the vector this instance describes should be used
		/// in a split, where on the vector <c>P1</c> lies.
		/// </summary>
		public Alignment2D LogicalPosition
		{
			get { return _logicalPosition; }
			set { _logicalPosition = value; }
		}
	}
}
