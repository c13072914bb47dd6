/*
 * Maps relative paths onto an absolute root directory on disk and returns file, directory and
 * directory-contents wrappers. Each lookup trims leading separators, rejects rooted input and
 * resolves the combined path with Path.GetFullPath, so ".." segments collapse. It then refuses any
 * result outside Root. Equality and hashing use Root alone. Watch attaches a FileSystemWatcher to
 * Root that reports changes, creations and deletions to a handler.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Evvovik.DeviceManager.Common.Tools.IO.FileSystem
{
	/// <summary>
	/// Looks up files using the on-disk file system
	/// </summary>
	public class PhysicalFileProvider : IFileProvider
	{
		public PhysicalFileProvider(string rootPath)
		{
			// Root is the base for every lookup, so it must be rooted: "C:\data" passes, while
			// "data" throws ArgumentException.
			if (!Path.IsPathRooted(rootPath))
			{
				throw new ArgumentException("The path must be absolute.", nameof(rootPath));
			}

			Root = rootPath;
		}

		public string Root { get; }

		/// <summary>
		/// Relative paths are always relative to the <see cref="Root"/> directory.
		/// </summary>
		public IFileInfo GetFileInfo(string path)
		{
			// Empty is rejected here as well as null; the two directory lookups accept an empty
			// path, which resolves to Root itself.
			if (string.IsNullOrEmpty(path))
			{
				throw new InvalidPathException("Path must not be null.", path);
			}

			// Stripping leading separators makes "/logs/a.txt" and "logs/a.txt" resolve alike; a
			// path that is still rooted after this, such as "C:\x", is rejected.
			path = path.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			if (Path.IsPathRooted(path))
			{
				throw new InvalidPathException("Path must be relative.", path);
			}

			// Example: with Root "C:\data", the path "..\secret.txt" resolves to "C:\secret.txt",
			// which lies outside Root, so GetFullPath returns null and this throws.
			var fullPath = GetFullPath(path);
			if (fullPath == null)
			{
				throw new InvalidPathException($"Path must be underneath root path: {Root}.", path);
			}

			return new PhysicalFileInfo(new FileInfo(fullPath));
		}

		/// <summary>
		/// Relative paths are always relative to the <see cref="Root"/> directory.
		/// The trailing slash is optional.
		/// </summary>
		public IDirectoryContents GetDirectoryContents(string subPath)
		{
			if (subPath == null)
			{
				throw new InvalidPathException("Path must not be null.");
			}

			subPath = subPath.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

			if (Path.IsPathRooted(subPath))
			{
				throw new InvalidPathException("Path must be relative.", subPath);
			}

			var fullPath = GetFullPath(subPath);
			if (fullPath == null)
			{
				throw new InvalidPathException($"Path must be underneath root path: {Root}.", subPath);
			}

			return new PhysicalDirectoryContents(fullPath);
		}

		private string GetFullPath(string path)
		{
			// GetFullPath collapses "." and ".." segments, so the containment check below sees the
			// final location on disk.
			var fullPath = Path.GetFullPath(Path.Combine(Root, path));
			if (!IsUnderneathRoot(fullPath))
			{
				return null;
			}

			return fullPath;
		}

		private bool IsUnderneathRoot(string fullPath)
		{
			// Prefix test with separator check, so with Root "C:\data", "C:\data2\x" does not pass.
			var root = Root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			// Matching root exactly allows an empty subpath to address Root itself; both tests
			// ignore case.
			return fullPath.Equals(root, StringComparison.OrdinalIgnoreCase)
				   || fullPath.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
		}

		public override string ToString()
		{
			return Root;
		}

		public IFileInfo GetDirectoryInfo(string subPath)
		{
			if (subPath == null)
			{
				throw new InvalidPathException("Path must not be null.");
			}

			subPath = subPath.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

			if (Path.IsPathRooted(subPath))
			{
				throw new InvalidPathException("Path must be relative.", subPath);
			}

			var fullPath = GetFullPath(subPath);
			if (fullPath == null)
			{
				throw new InvalidPathException($"Path must be underneath root path: {Root}.", subPath);
			}

			return new PhysicalDirectoryInfo(new DirectoryInfo(fullPath));
		}

		public override bool Equals(object obj)
		{
			// Comparison is ordinal and case-sensitive, so "C:\Data" and "C:\data" providers are
			// unequal even though the path checks ignore case.
			return obj is PhysicalFileProvider provider &&
				   Root == provider.Root;
		}

		public override int GetHashCode()
		{
			// Combines a fixed seed with the hash of Root, consistent with Equals comparing Root
			// alone.
			return -1490287827 + EqualityComparer<string>.Default.GetHashCode(Root);
		}

		public void Watch(FileSystemEventHandler eventHandler, string filter, bool includeSubdirectories)
		{
			// Watches Root itself; filter is a name pattern such as "*.json" and applies in
			// subdirectories too when includeSubdirectories is true.
			var watcher = new FileSystemWatcher
			{
				Path = Root,
				IncludeSubdirectories = includeSubdirectories,
				NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess,
				Filter = filter
			};
			// One handler receives all three events; FileSystemEventArgs.ChangeType tells them
			// apart.
			watcher.Changed += eventHandler;
			watcher.Created += eventHandler;
			watcher.Deleted += eventHandler;
			// Raising starts only after the handlers are attached, so no event arrives before a
			// subscriber exists.
			watcher.EnableRaisingEvents = true;
		}
	}
}
