/*
 * Adapts a DirectoryInfo to IFileInfo. Names, existence and parent come from the wrapped object,
 * and Delete and Move act on the disk. The two read operations throw InvalidOperationException,
 * because a directory has no content stream.
 */
using System.IO;

namespace Evvovik.Acquisition.Common.DataStorage.FileSystem
{
    internal class PhysicalDirectoryInfo : IFileInfo
    {
        private readonly DirectoryInfo _info;

        public PhysicalDirectoryInfo(DirectoryInfo info)
        {
            _info = info;
        }

        public bool Exists
        {
            get { return _info.Exists; }
        }

        public bool IsDirectory
        {
            get { return true; }
        }

        public string Name
        {
            get { return _info.Name; }
        }

        public string FullPath
        {
            get { return _info.FullName; }
        }

        public IFileInfo Parent
        {
            // A new wrapper is built on each access; for a root directory, DirectoryInfo.Parent is
            // null.
            get { return new PhysicalDirectoryInfo(_info.Parent); }
        }

        public void Delete()
        {
            // Refresh re-reads disk state, because DirectoryInfo caches Exists from an earlier
            // query; the recursive delete then removes any contents as well.
            _info.Refresh();
            if (Exists)
            {
                _info.Delete(recursive: true);
            }
        }

        public void Move(IFileInfo destination)
        {
            _info.MoveTo(destination.FullPath);
        }

        public Stream OpenOrCreate()
        {
            throw new System.InvalidOperationException("Cannot read a directory.");
        }

        public byte[] ReadAllBytes()
        {
            throw new System.InvalidOperationException("Cannot read a directory.");
        }
    }
}
