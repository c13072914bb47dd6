/*
 * Bundles the Guid of a scan, the MediaInfo summary of the raster image it produced and optional
 * patient data into one object.
 */
using Evvovik.Api.AppServices.V5.Types.Media;
using Evvovik.Api.AppServices.V5.Types.Patient;
using System;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
	public class RasterImageAcquiredInfo
	{
		private Guid fuj;

		private MediaInfo fuk;

		/// <summary>
		/// Only this member is declared nullable, so a scan can be reported without patient data.
		/// </summary>
		private PatientInfo? ful;

		public Guid ScanGuid
		{
			get
			{
				return fuj;
			}
			set
			{
				fuj = value;
			}
		}

		public MediaInfo RasterImageSummary
		{
			get
			{
				return fuk;
			}
			set
			{
				fuk = value;
			}
		}

		public PatientInfo? PatientInfo
		{
			get
			{
				return ful;
			}
			set
			{
				ful = value;
			}
		}
	}
}
