/*
 * Maps relative paths onto a fixed absolute root on the physical disk and returns wrappers for
 * files, directories and directory listings. Each lookup trims leading separators and rejects
 * input that is still rooted. It then normalizes the combined path with Path.GetFullPath and
 * requires the result to stay at or below Root, throwing InvalidPathException otherwise. Watch
 * attaches one handler to a FileSystemWatcher on Root.
 */
using System;
using System.IO;

namespace Evvovik.Acquisition.Common.DataStorage.FileSystem
{
    public class PhysicalFileProvider : IFileProvider
    {
        public PhysicalFileProvider(string rootPath)
        {
            // Root must be rooted, because every lookup combines it with a relative path and then
            // does a prefix test against it.
            if (!Path.IsPathRooted(rootPath))
            {
                throw new ArgumentException("The path must be absolute.", nameof(rootPath));
            }

            Root = rootPath;
        }

        public string Root { get; }

        public IFileInfo GetFileInfo(string path)
        {
            // Unlike the two directory lookups, this one rejects an empty path, which would
            // otherwise resolve to Root itself.
            if (string.IsNullOrEmpty(path))
            {
                throw new InvalidPathException("Path must not be null.", path);
            }

            // Leading separators are dropped, so "/a/b.txt" is read as "a/b.txt" under Root; a
            // path that is still rooted after trimming, such as one with a drive, is rejected
            // next.
            path = path.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (Path.IsPathRooted(path))
            {
                throw new InvalidPathException("Path must be relative.", path);
            }

            string fullPath = GetFullPath(path);
            if (fullPath == null)
            {
                throw new InvalidPathException("Path must be underneath root path: " + Root + ".", path);
            }

            return new PhysicalFileInfo(new FileInfo(fullPath));
        }

        public IDirectoryContents GetDirectoryContents(string subPath)
        {
            if (subPath == null)
            {
                throw new InvalidPathException("Path must not be null.");
            }

            // An empty subPath survives trimming and resolves to Root itself, so it is accepted
            // here.
            subPath = subPath.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (Path.IsPathRooted(subPath))
            {
                throw new InvalidPathException("Path must be relative.", subPath);
            }

            string fullPath = GetFullPath(subPath);
            if (fullPath == null)
            {
                throw new InvalidPathException("Path must be underneath root path: " + Root + ".", subPath);
            }

            return new PhysicalDirectoryContents(fullPath);
        }

        private string GetFullPath(string path)
        {
            // GetFullPath collapses "." and ".." segments: with Root C:\data, "x\..\..\etc"
            // becomes C:\etc and fails the check below.
            var fullPath = Path.GetFullPath(Path.Combine(Root, path));

            if (!IsUnderneathRoot(fullPath))
            {
                // The given path leads outside the root
                return null;
            }

            return fullPath;
        }

        private bool IsUnderneathRoot(string fullPath)
        {
            // Trailing separators are trimmed and one is re-added in the prefix test. Root
            // C:\data\ therefore accepts C:\data and C:\data\a but not C:\database. Case is
            // ignored in the comparison.
            var root = Root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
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

            string fullPath = GetFullPath(subPath);
            if (fullPath == null)
            {
                throw new InvalidPathException("Path must be underneath root path: " + Root + ".", subPath);
            }

            return new PhysicalDirectoryInfo(new DirectoryInfo(fullPath));
        }

        public override bool Equals(object obj)
        {
            var fileSystem = obj as PhysicalFileProvider;
            // Equality uses the exact Root string, so C:\data and C:\data\ count as different
            // providers even though both resolve paths the same way.
            return fileSystem != null &&
                   Root == fileSystem.Root;
        }

        public override int GetHashCode()
        {
            return -1490287827 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Root);
        }

        public void Watch(FileSystemEventHandler eventHandler, string filter, bool includeSubdirectories)
        {
            // The watcher always covers Root itself, not a subpath; its notify filter also
            // includes directory-name changes.
            var fileSystemWatcher = new FileSystemWatcher
            {
                Path = Root,
                IncludeSubdirectories = includeSubdirectories,
                NotifyFilter =
                    NotifyFilters.LastAccess | NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.DirectoryName,
                Filter = filter
            };

            // Only Changed, Created and Deleted are wired up; Renamed uses a different delegate
            // type and is not subscribed.
            fileSystemWatcher.Changed += eventHandler;
            fileSystemWatcher.Created += eventHandler;
            fileSystemWatcher.Deleted += eventHandler;

            // Raising is switched on only after all three handlers are attached.
            fileSystemWatcher.EnableRaisingEvents = true;
        }
    }
}
