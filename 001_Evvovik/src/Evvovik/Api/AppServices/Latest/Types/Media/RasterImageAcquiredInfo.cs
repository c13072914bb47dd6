/*
 * Holds a scan Guid, a MediaInfo summary and a Patient.PatientInfo as three plain settable
 * properties. There are no checks, so each keeps its default value until a caller assigns it.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
	public class RasterImageAcquiredInfo
	{
		private Guid scanGuid;

		private MediaInfo rasterImageSummary;

		private Patient.PatientInfo patientInfo;

		public Guid ScanGuid
		{
			get
			{
				return scanGuid;
			}
			set
			{
				scanGuid = value;
			}
		}

		public MediaInfo RasterImageSummary
		{
			get
			{
				return rasterImageSummary;
			}
			set
			{
				rasterImageSummary = value;
			}
		}

		public Patient.PatientInfo PatientInfo
		{
			get
			{
				return patientInfo;
			}
			set
			{
				patientInfo = value;
			}
		}

		public RasterImageAcquiredInfo()
		{
		}
	}
}
