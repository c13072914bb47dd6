using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evvovik.Acquisition.Common.DataStorage.FileSystem
{
    /// <summary>
    /// Lists a physical directory on demand; a missing or unreadable directory yields an empty
    /// sequence instead of an exception.
    /// </summary>
    internal class PhysicalDirectoryContents : IDirectoryContents
    {
        IEnumerable<IFileInfo> entries;
        private readonly string _directory;

        public PhysicalDirectoryContents(string directory)
        {
            this._directory = directory;
        }

        public bool Exists
        {
            get { return Directory.Exists(_directory); }
        }

        public IEnumerator<IFileInfo> GetEnumerator()
        {
            // Entries are rebuilt on each enumeration, so changes on disk since the last pass are
            // seen.
            EnsureInitialized();
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            EnsureInitialized();
            return entries.GetEnumerator();
        }

        private void EnsureInitialized()
        {
            if (!Exists)
            {
                entries = Enumerable.Empty<IFileInfo>();
                return;
            }

            try
            {
                entries = GetDirectoryInfos();
            }
            catch (Exception ex) when (ex is DirectoryNotFoundException || ex is IOException)
            {
                entries = Enumerable.Empty<IFileInfo>();
            }
        }

        private IEnumerable<IFileInfo> GetDirectoryInfos()
        {
            // The query is lazy, so files removed after this call can still raise errors while the
            // caller iterates, outside the catch above.
            return new DirectoryInfo(_directory)
                .EnumerateFileSystemInfos()
                .Select(info =>
                        {
                            var fileInfo = info as FileInfo;
                            if (fileInfo != null)
                            {
                                return (IFileInfo)new PhysicalFileInfo(fileInfo);
                            }

                            var directoryInfo = info as DirectoryInfo;
                            if (directoryInfo != null)
                            {
                                return new PhysicalDirectoryInfo(directoryInfo);
                            }

                            // FileSystemInfo only has file and directory subtypes in practice, so
                            // this guards against any other kind.
                            throw new InvalidOperationException("Unexpected type of FileSystemInfo");
                        });
        }
    }
}
