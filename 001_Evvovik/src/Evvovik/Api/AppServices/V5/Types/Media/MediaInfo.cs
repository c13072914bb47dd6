/*
 * Describes one media item: its image number, Guid, container hash, name and creation time;
 * whether it is an X-ray; an optional descriptor; anatomic regions and findings; and URLs for the
 * preview, the item itself and its acquisition info. Every member is a plain get/set property with
 * no validation, so callers must handle nulls and empty values themselves.
 */
using System;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
	public class MediaInfo
	{
		private int fto;

		private Guid ftp;

		private long ftq;

		private string? ftr;

		/// <summary>
		/// Stored exactly as assigned; this class does not convert the DateTime kind.
		/// </summary>
		private DateTime fts;

		private DescriptorInfo? ftt;

		private bool ftu;

		/// <summary>
		/// Both the array and each element may be null, so readers check twice before using a
		/// region.
		/// </summary>
		private string?[]? ftv;

		private FindingInfo?[]? ftw;

		private string? ftx;

		private string? fty;

		private string? ftz;

		public int ImageNumber
		{
			get
			{
				return fto;
			}
			set
			{
				fto = value;
			}
		}

		public Guid Id
		{
			get
			{
				return ftp;
			}
			set
			{
				ftp = value;
			}
		}

		public long ContainerHash
		{
			get
			{
				return ftq;
			}
			set
			{
				ftq = value;
			}
		}

		public string? Name
		{
			get
			{
				return ftr;
			}
			set
			{
				ftr = value;
			}
		}

		public DateTime CreationTimeStamp
		{
			get
			{
				return fts;
			}
			set
			{
				fts = value;
			}
		}

		public DescriptorInfo? Descriptor
		{
			get
			{
				return ftt;
			}
			set
			{
				ftt = value;
			}
		}

		public bool IsXRay
		{
			get
			{
				return ftu;
			}
			set
			{
				ftu = value;
			}
		}

		public string?[]? AnatomicRegions
		{
			get
			{
				return ftv;
			}
			set
			{
				ftv = value;
			}
		}

		public FindingInfo?[]? Findings
		{
			get
			{
				return ftw;
			}
			set
			{
				ftw = value;
			}
		}

		public string? PreviewImageUrl
		{
			get
			{
				return ftx;
			}
			set
			{
				ftx = value;
			}
		}

		public string Url
		{
			get
			{
				return fty;
			}
			set
			{
				fty = value;
			}
		}

		public string? AcquisitionInfoUrl
		{
			get
			{
				return ftz;
			}
			set
			{
				ftz = value;
			}
		}
	}
}
