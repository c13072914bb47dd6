/*
 * Bundles a user-trigger flag, a requesting station name, a media name and a creation time with
 * ImageHeader, GeneralAcquisitionInfo, OrientationMarker and an optional AutoCorrAcquisitionInfo.
 * The only constructor assigns nothing, so all values come from the property setters. Assert then
 * requires the three mandatory nested objects to be non-null.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
	public class RasterImageAttachInfo
	{
		private bool wasTriggeredByUser;

		private string requestingStationName;

		private string mediaName;

		/// <summary>
		/// DateTime is a value type, so an unset CreationTime is DateTime.MinValue rather than
		/// null, and Assert does not detect it.
		/// </summary>
		private DateTime creationTime;

		private ImageHeader imageHeader;

		private GeneralAcquisitionInfo generalAcquisitionInfo;

		private AutoCorrAcquisitionInfo autoCorrAcquisitionInfo;

		private OrientationMarker orientationMarker;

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

		public string RequestingStationName
		{
			get
			{
				return requestingStationName;
			}
			set
			{
				requestingStationName = value;
			}
		}

		public string MediaName
		{
			get
			{
				return mediaName;
			}
			set
			{
				mediaName = value;
			}
		}

		public DateTime CreationTime
		{
			get
			{
				return creationTime;
			}
			set
			{
				creationTime = value;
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

		public RasterImageAttachInfo()
		{
		}

		/// <summary>
		/// Uses the same required trio and order as the acquisition type's check.
		/// AutoCorrAcquisitionInfo, RequestingStationName and MediaName may remain null without an
		/// error.
		/// </summary>
		public void Assert()
		{
			AssertNotNull(ImageHeader, "ImageHeader");
			AssertNotNull(GeneralAcquisitionInfo, "GeneralAcquisitionInfo");
			AssertNotNull(OrientationMarker, "OrientationMarker");
		}

		private static void AssertNotNull(object value, string name)
		{
			if (value == null)
			{
				throw new Exception(name + " is not assigned");
			}
		}
	}
}
