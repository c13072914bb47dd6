using System.IO;

namespace Evvovik.DeviceManager.Common.Tools.IO.FileSystem
{
	/// <summary>
	/// Represents an abstracted file system.
	/// </summary>
	public interface IFileProvider
	{
		/// <summary>
		/// Locates a file given a relative path from the root.
		/// </summary>
		/// <param name="subPath">A relative path that takes into account the root.</param>
		/// <returns>An IFileInfo instance</returns>
		IFileInfo GetFileInfo(string subPath);

		/// <summary>
		/// Enumerate a directory at the given path, if any.
		/// </summary>
		/// <param name="path">A relative path that takes into account the root of the current file system.</param>
		/// <returns>An IDirectoryContents instance.</returns>
		IDirectoryContents GetDirectoryContents(string path);

		/// <summary>
		/// Gets the directory info for the given file in this file system.
		/// </summary>
		/// <param name="path">A relative path that takes into account the root of the current file system.</param>
		/// <returns>Directory info</returns>
		IFileInfo GetDirectoryInfo(string path);

		/// <summary>
		/// Watches the whole root with the given file name filter; the handler gets Changed,
		/// Created and Deleted events.
		/// </summary>
		void Watch(FileSystemEventHandler eventHandler, string filter, bool includeSubdirectories);
	}
}
