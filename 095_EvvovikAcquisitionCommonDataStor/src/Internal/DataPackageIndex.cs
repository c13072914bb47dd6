/*
 * Records stored data packages in per-origin file lists. Each entry holds the package's name,
 * relative destination, type, origin name and source. It is written through the FileList for that
 * origin, which FileListLoader supplies and caches.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.DataStorage.FileSystem;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    internal class DataPackageIndex
    {
        private readonly FileListLoader _fileListLoader;

        public DataPackageIndex(IFileProvider fileProvider)
        {
            _fileListLoader = new FileListLoader(fileProvider);
        }

        internal async Task AddEntryAsync(DataPackage package)
        {
            // A null or empty FileName throws, because the destination path is built from it.
            if (String.IsNullOrEmpty(package.FileName))
            {
                throw new ArgumentNullException(nameof(package.FileName));
            }

            var destinationPath = DataPackageDestination.GetDestinationPath(package);
            var fileListEntry = new FileListEntry()
            {
                FileName = package.FileName ?? "",
                Destination = destinationPath ?? "",
                FileType = package.FileType,
                Sender = package.Origin.ToString(),
                Source = package.Src ?? ""
            };

            // The list is loaded on first use for each origin; later calls reuse the same list.
            var fileList = _fileListLoader.GetFileList(package.Origin);
            await fileList.AddEntryAsync(fileListEntry)
                .ConfigureAwait(false);
        }

        internal IEnumerable<FileListEntry> GetEntries(DataPackageOrigin origin)
        {
            return _fileListLoader.GetFileList(origin).Entries;
        }

        public async Task DeleteAll(DataPackageOrigin origin, FileType fileType)
        {
            var packageList = _fileListLoader.GetFileList(origin);
            // Removes entries from the list file only; the package files themselves are left for
            // the caller to delete.
            await packageList.RemoveAll(fileType);
        }
    }
}
