/*
 * Gathers everything describing one raster image acquisition: optional patient and order Guids, a
 * storage path, descriptor strings, several flags, anatomic region names, nested info objects and
 * a hash string. Callers either use the parameterless constructor and set properties, or pass
 * values through the full constructor. Assert checks only ImageHeader, GeneralAcquisitionInfo and
 * OrientationMarker, so it belongs after all assignments are done and before the object is handed
 * on.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
	public class RasterImageAcquisitionInfo
	{
		private Guid? patient;

		private string mediaStoragePathWhenNoPatientIsGiven;

		private string scanDescriptor;

		private string imageDescriptor;

		private Guid? orderId;

		private bool wasTriggeredByUser;

		private bool isImport;

		/// <summary>
		/// Unlike every other flag here, notifyOnImport starts as true. The full constructor takes
		/// no parameter for it or for isImport, so both keep their initial values (true and false)
		/// unless they are set through the properties.
		/// </summary>
		private bool notifyOnImport = true;

		private bool isBillingRelevant;

		private string[] anatomicRegions;

		private ImageHeader imageHeader;

		private GeneralAcquisitionInfo generalAcquisitionInfo;

		private AutoCorrAcquisitionInfo autoCorrAcquisitionInfo;

		private ExposureQuality exposureQuality;

		private OrientationMarker orientationMarker;

		private ImageProcessingHints imageProcessingHints;

		private string md5IntegrityHash;

		public Guid? Patient
		{
			get
			{
				return patient;
			}
			set
			{
				patient = value;
			}
		}

		public string MediaStoragePathWhenNoPatientIsGiven
		{
			get
			{
				return mediaStoragePathWhenNoPatientIsGiven;
			}
			set
			{
				mediaStoragePathWhenNoPatientIsGiven = value;
			}
		}

		public string ScanDescriptor
		{
			get
			{
				return scanDescriptor;
			}
			set
			{
				scanDescriptor = value;
			}
		}

		public string ImageDescriptor
		{
			get
			{
				return imageDescriptor;
			}
			set
			{
				imageDescriptor = value;
			}
		}

		public Guid? OrderId
		{
			get
			{
				return orderId;
			}
			set
			{
				orderId = value;
			}
		}

		public bool WasTriggeredByUser
		{
			get
			{
				return wasTriggeredByUser;
			}
			set
			{
				wasTriggeredByUser = value;
			}
		}

		public bool IsImport
		{
			get
			{
				return isImport;
			}
			set
			{
				isImport = value;
			}
		}

		public bool NotifyOnImport
		{
			get
			{
				return notifyOnImport;
			}
			set
			{
				notifyOnImport = value;
			}
		}

		public bool IsBillingRelevant
		{
			get
			{
				return isBillingRelevant;
			}
			set
			{
				isBillingRelevant = value;
			}
		}

		public string[] AnatomicRegions
		{
			get
			{
				return anatomicRegions;
			}
			set
			{
				anatomicRegions = value;
			}
		}

		public ImageHeader ImageHeader
		{
			get
			{
				return imageHeader;
			}
			set
			{
				imageHeader = value;
			}
		}

		public GeneralAcquisitionInfo GeneralAcquisitionInfo
		{
			get
			{
				return generalAcquisitionInfo;
			}
			set
			{
				generalAcquisitionInfo = value;
			}
		}

		public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo
		{
			get
			{
				return autoCorrAcquisitionInfo;
			}
			set
			{
				autoCorrAcquisitionInfo = value;
			}
		}

		public ExposureQuality ExposureQuality
		{
			get
			{
				return exposureQuality;
			}
			set
			{
				exposureQuality = value;
			}
		}

		public OrientationMarker OrientationMarker
		{
			get
			{
				return orientationMarker;
			}
			set
			{
				orientationMarker = value;
			}
		}

		public ImageProcessingHints ImageProcessingHints
		{
			get
			{
				return imageProcessingHints;
			}
			set
			{
				imageProcessingHints = value;
			}
		}

		public string Md5IntegrityHash
		{
			get
			{
				return md5IntegrityHash;
			}
			set
			{
				md5IntegrityHash = value;
			}
		}

		/// <summary>
		/// Leaves every reference field null, including AnatomicRegions, while notifyOnImport stays
		/// true. Assert throws until the three required parts are assigned.
		/// </summary>
		public RasterImageAcquisitionInfo()
		{
		}

		/// <summary>
		/// Sets every field except isImport and notifyOnImport. The last four parameters default to
		/// null. For example, new RasterImageAcquisitionInfo(p, path, sd, id, o, true, false, null,
		/// h, g, m) leaves ImageProcessingHints, AutoCorrAcquisitionInfo, ExposureQuality and
		/// Md5IntegrityHash null and sets AnatomicRegions to an empty array.
		/// </summary>
		public RasterImageAcquisitionInfo(Guid? patient, string mediaStoragePathWhenNoPatientIsGiven, string scanDescriptor, string imageDescriptor, Guid? orderId, bool wasTriggeredByUser, bool isBillingRelevant, string[] anatomicRegions, ImageHeader imageHeader, GeneralAcquisitionInfo generalAcquisitionInfo, OrientationMarker orientationMarker, ImageProcessingHints imageProcessingHints = null, AutoCorrAcquisitionInfo autoCorrAcquisitionInfo = null, ExposureQuality exposureQuality = null, string md5IntegrityHash = null)
		{
			this.patient = patient;
			this.mediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven;
			this.scanDescriptor = scanDescriptor;
			this.imageDescriptor = imageDescriptor;
			this.orderId = orderId;
			this.wasTriggeredByUser = wasTriggeredByUser;
			this.isBillingRelevant = isBillingRelevant;
			// A null regions argument becomes a zero-length array, so readers can enumerate it
			// without a null check. This holds only for this constructor; the property setter and
			// the parameterless constructor can still leave the field null.
			this.anatomicRegions = anatomicRegions ?? new string[0];
			this.imageHeader = imageHeader;
			this.orientationMarker = orientationMarker;
			this.imageProcessingHints = imageProcessingHints;
			this.generalAcquisitionInfo = generalAcquisitionInfo;
			this.autoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
			this.exposureQuality = exposureQuality;
			this.md5IntegrityHash = md5IntegrityHash;
		}

		/// <summary>
		/// Checks ImageHeader, then GeneralAcquisitionInfo, then OrientationMarker, and stops at
		/// the first null. The message therefore names only that first missing part. Regions,
		/// hints, auto-corr info, exposure quality and the hash are not checked.
		/// </summary>
		public void Assert()
		{
			AssertNotNull(ImageHeader, "ImageHeader");
			AssertNotNull(GeneralAcquisitionInfo, "GeneralAcquisitionInfo");
			AssertNotNull(OrientationMarker, "OrientationMarker");
		}

		/// <summary>
		/// Throws a plain System.Exception with text such as "ImageHeader is not assigned". A
		/// caller that catches only ArgumentNullException or other specific types will not catch
		/// it.
		/// </summary>
		private static void AssertNotNull(object value, string name)
		{
			if (value == null)
			{
				throw new Exception(name + " is not assigned");
			}
		}
	}
}
