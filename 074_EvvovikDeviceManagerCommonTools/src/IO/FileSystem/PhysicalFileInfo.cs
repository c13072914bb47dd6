/*
 * Wraps a FileInfo as an IFileInfo for a single file. OpenOrCreate first creates the chain of
 * parent directories, then opens the existing file or creates a new one. ReadAllBytes and Delete
 * refresh the cached state first, so a missing file reads as an empty array and deleting it does
 * nothing.
 */
using System.IO;

namespace Evvovik.DeviceManager.Common.Tools.IO.FileSystem
{
	internal class PhysicalFileInfo : IFileInfo
	{
		private readonly FileInfo _fileInfo;

		public PhysicalFileInfo(FileInfo fileInfo)
		{
			_fileInfo = fileInfo;
		}

		public bool Exists => _fileInfo.Exists;

		public string Name => _fileInfo.Name;

		public string FullPath => _fileInfo.FullName;

		public bool IsDirectory => false;

		public string Extension => _fileInfo.Extension;

		/// <summary>
		/// A new wrapper for the containing directory is built on each access.
		/// </summary>
		public IFileInfo Parent => new PhysicalDirectoryInfo(_fileInfo.Directory);

		public System.DateTime CreationTime
		{
			get => _fileInfo.CreationTime;
			set => _fileInfo.CreationTime = value;
		}

		public void Delete()
		{
			_fileInfo.Refresh();
			if (Exists)
			{
				_fileInfo.Delete();
			}
		}

		public void Move(IFileInfo destination)
		{
			_fileInfo.MoveTo(destination.FullPath);
		}

		public Stream OpenOrCreate()
		{
			// The directory must exist before Open or Create, or they throw
			// DirectoryNotFoundException; DirectoryInfo.Create does nothing if it already exists.
			CreateDirectory();
			return CreateOrOpenFile();
		}

		public byte[] ReadAllBytes()
		{
			_fileInfo.Refresh();
			if (!_fileInfo.Exists)
			{
				return new byte[0];
			}

			return File.ReadAllBytes(_fileInfo.FullName);
		}

		private void CreateDirectory()
		{
			_fileInfo.Directory.Create();
		}

		private Stream CreateOrOpenFile()
		{
			// Exists is cached by FileInfo from first access, so it is refreshed before the branch
			// is chosen.
			_fileInfo.Refresh();
			return _fileInfo.Exists ? _fileInfo.Open(FileMode.OpenOrCreate) : _fileInfo.Create();
		}
	}
}
