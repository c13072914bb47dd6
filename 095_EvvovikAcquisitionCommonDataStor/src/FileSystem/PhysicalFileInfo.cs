/*
 * Adapts a FileInfo to IFileInfo for a single physical file. OpenOrCreate creates the parent
 * directory, then either opens the existing file without truncating it or creates an empty one.
 * ReadAllBytes returns an empty array for a missing file. Exists reflects FileInfo's cached state,
 * so the methods that depend on it call Refresh first.
 */
using System.IO;

namespace Evvovik.Acquisition.Common.DataStorage.FileSystem
{
    internal class PhysicalFileInfo : IFileInfo
    {
        private FileInfo _fileInfo;

        public PhysicalFileInfo(FileInfo fileInfo)
        {
            _fileInfo = fileInfo;
        }

        public bool Exists
        {
            get { return _fileInfo.Exists; }
        }

        public string Name
        {
            get { return _fileInfo.Name; }
        }

        public string FullPath
        {
            get { return _fileInfo.FullName; }
        }

        public bool IsDirectory
        {
            get { return false; }
        }

        public IFileInfo Parent
        {
            get { return new PhysicalDirectoryInfo(_fileInfo.Directory); }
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
            // Directory.Create does nothing when the folder already exists, so calling it on every
            // open is harmless.
            _fileInfo.Directory.Create();
        }

        private Stream CreateOrOpenFile()
        {
            _fileInfo.Refresh();
            if (_fileInfo.Exists)
            {
                // Existing content and length are kept and the position starts at 0; callers that
                // replace content, such as Metadata, truncate with SetLength(0).
                return _fileInfo.Open(FileMode.OpenOrCreate);
            }
            return _fileInfo.Create();
        }
    }
}
