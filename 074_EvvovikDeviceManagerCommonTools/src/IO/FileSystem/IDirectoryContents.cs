using System.Collections.Generic;

namespace Evvovik.DeviceManager.Common.Tools.IO.FileSystem
{
	/// <summary>
	/// Represents a directory's contents.
	/// </summary>
	public interface IDirectoryContents : IEnumerable<IFileInfo>
	{
		/// <summary>
		/// Returns if a given directory exists. In some cases this can be determined even if the directory is not
		/// enumerable.
		/// </summary>
		bool Exists { get; }
	}
}
