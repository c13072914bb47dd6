/*
 * Wraps a DirectoryInfo as an IFileInfo. Name, path, creation time and Move go straight to it,
 * while Extension, OpenOrCreate and ReadAllBytes throw InvalidOperationException.
 */
using System;
using System.IO;

namespace Evvovik.DeviceManager.Common.Tools.IO.FileSystem
{
	internal class PhysicalDirectoryInfo : IFileInfo
	{
		private readonly DirectoryInfo _info;

		public PhysicalDirectoryInfo(DirectoryInfo info)
		{
			_info = info;
		}

		public bool Exists => _info.Exists;

		public bool IsDirectory => true;

		public string Name => _info.Name;

		public string Extension => throw new InvalidOperationException("Directory has no extension.");

		public string FullPath => _info.FullName;

		public DateTime CreationTime
		{
			get => _info.CreationTime;
			set => _info.CreationTime = value;
		}

		/// <summary>
		/// A new wrapper is built on each access.
		/// </summary>
		public IFileInfo Parent => new PhysicalDirectoryInfo(_info.Parent);

		public void Delete()
		{
			// Refresh drops DirectoryInfo's cached existence, so a directory removed since it was
			// first read is skipped instead of making Delete throw; Delete(true) removes its
			// contents recursively.
			_info.Refresh();
			if (Exists)
			{
				_info.Delete(true);
			}
		}

		public void Move(IFileInfo destination)
		{
			_info.MoveTo(destination.FullPath);
		}

		public Stream OpenOrCreate() => throw new InvalidOperationException("Cannot read a directory.");

		public byte[] ReadAllBytes() => throw new InvalidOperationException("Cannot read a directory.");
	}
}
