/*
 * Lists one on-disk directory as IFileInfo entries, mapping each FileSystemInfo to a
 * PhysicalFileInfo or a PhysicalDirectoryInfo. Every enumeration checks again that the directory
 * exists. A missing directory, or a DirectoryNotFoundException or IOException thrown while the
 * sequence is being built, gives an empty sequence instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evvovik.DeviceManager.Common.Tools.IO.FileSystem
{
	internal class PhysicalDirectoryContents : IDirectoryContents
	{
		/// <summary>
		/// Replaced on every GetEnumerator call, so each enumeration reflects the disk at that
		/// moment.
		/// </summary>
		private IEnumerable<IFileInfo> _entries;
		private readonly string _directory;

		public PhysicalDirectoryContents(string directory)
		{
			_directory = directory;
		}

		public bool Exists => Directory.Exists(_directory);

		public IEnumerator<IFileInfo> GetEnumerator()
		{
			EnsureInitialized();
			return _entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			EnsureInitialized();
			return _entries.GetEnumerator();
		}

		private void EnsureInitialized()
		{
			// Exists queries the disk on each call, so a directory deleted since construction
			// enumerates as empty.
			if (!Exists)
			{
				_entries = Enumerable.Empty<IFileInfo>();
				return;
			}

			try
			{
				_entries = GetDirectoryInfos();
			}
			catch (Exception e) when (e is DirectoryNotFoundException || e is IOException)
			{
				_entries = Enumerable.Empty<IFileInfo>();
			}
		}

		private IEnumerable<IFileInfo> GetDirectoryInfos()
		{
			var directory = new DirectoryInfo(_directory);

			// Select is deferred: the wrapper objects are created as the caller iterates, outside
			// the try block in EnsureInitialized.
			return directory.EnumerateFileSystemInfos()
				.Select<FileSystemInfo, IFileInfo>(info =>
				{
					if (info is FileInfo file)
					{
						return new PhysicalFileInfo(file);
					}

					if (info is DirectoryInfo dir)
					{
						return new PhysicalDirectoryInfo(dir);
					}

					throw new InvalidOperationException("Unexpected type of FileSystemInfo");
				});
		}
	}
}
