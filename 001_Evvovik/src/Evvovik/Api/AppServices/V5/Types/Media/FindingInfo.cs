using System;
using System.ComponentModel;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
	/// <summary>
	/// Represents finding information data
	/// </summary>
	public class FindingInfo
	{
		/// <summary>
		/// Finding information Title
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Finding information Description
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Finding information Tags
		/// </summary>
		public string[] AnatomicRegions { get; set; }

		/// <summary>
		/// Gets or sets the creation timestamp.
		/// </summary>
		/// <value>
		/// The creation timestamp.
		/// </value>
		public DateTime CreationTimeStamp { get; set; }
	}
}
