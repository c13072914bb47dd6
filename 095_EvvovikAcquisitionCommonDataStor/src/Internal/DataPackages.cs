/*
 * Stores data packages as files under the container root and finds them again through the
 * per-origin index. Adding writes the bytes to the origin's session subfolder and then appends an
 * index entry. Lookups start from the index entries, filter by file type, and rebuild each package
 * from its entry and its file's parent folder. FILE_TYPE_UNKNOWN works as a wildcard filter in
 * every lookup and deletion here.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.DataStorage.FileSystem;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    internal class DataPackages : IDataPackages
    {
        private readonly IFileProvider _fileProvider;
        private readonly DataPackageIndex _packageIndex;

        public DataPackages(IFileProvider fileProvider)
        {
            _fileProvider = fileProvider;
            _packageIndex = new DataPackageIndex(_fileProvider);
        }

        public async Task AddAsync(DataPackage dataPackage)
        {
            var destinationPath = DataPackageDestination.GetDestinationPath(dataPackage);
            var fileInfo = _fileProvider.GetFileInfo(destinationPath);

            // The file is written before the index entry, so a failed write leaves no entry
            // pointing at a partial file.
            await WriteFileStreamAsync(dataPackage, fileInfo)
                .ConfigureAwait(false);
            await AddEntryAsync(dataPackage)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Adds only the index entry and writes no file, so the caller is responsible for the file
        /// at the destination path.
        /// </summary>
        public async Task AddEntryAsync(DataPackage dataPackage)
        {
            await _packageIndex.AddEntryAsync(dataPackage)
                .ConfigureAwait(false);
        }

        private static async Task WriteFileStreamAsync(DataPackage dataPackage, IFileInfo fileInfo)
        {
            using (var fileStream = fileInfo.OpenOrCreate())
            {
                // Truncates an existing file first, so writing 10 bytes over a 50-byte file leaves
                // 10 bytes, not 10 new bytes followed by 40 old ones.
                fileStream.SetLength(0);
                await fileStream.WriteAsync(dataPackage.Data, 0, dataPackage.Data.Length)
                    .ConfigureAwait(false);
            }
        }

        public bool Contains(DataPackageOrigin origin)
        {
            return _packageIndex.GetEntries(origin).Any();
        }

        public bool Contains(DataPackageOrigin origin, FileType fileType)
        {
            return _packageIndex.GetEntries(origin).Any(it => it.FileType == fileType);
        }

        public IList<DataPackage> Get(DataPackageOrigin origin)
        {
            // FileType.FILE_TYPE_UNKNOWN acts as "no filter" and returns every entry of the origin.
            return Get(origin, FileType.FILE_TYPE_UNKNOWN);
        }

        public IList<DataPackage> Get(DataPackageOrigin origin, FileType fileTypeFilter)
        {
            // Each matching entry's file is read in full, so the cost grows with the total file
            // size; GetEmpty returns the same entries without reading any data.
            return _packageIndex.GetEntries(origin)
                .Where(it => it.FileType == fileTypeFilter || fileTypeFilter==FileType.FILE_TYPE_UNKNOWN)
                .Select(it => GetDataPackage(origin, it))
                .ToList();
        }

        private DataPackage GetDataPackage(DataPackageOrigin origin, FileListEntry entry)
        {
            // The session id is recovered from the parent folder's name, so packages stored in
            // qualityCheckResult or Other get 0.
            var fileInfo = _fileProvider.GetFileInfo(entry.Destination);
            return new DataPackage()
            {
                FileName = entry.FileName,
                Data = fileInfo.ReadAllBytes(),
                FileType = entry.FileType,
                Origin = origin,
                SessionId = ExtractSessionId(fileInfo.Parent),
                Src = entry.Source,
                Dest = entry.Destination
            };
        }

        private static long ExtractSessionId(IFileInfo fileInfo)
        {
            if (!fileInfo.IsDirectory)
            {
                throw new System.ArgumentException("FileInfo must be a directory.", nameof(fileInfo));
            }
            return DataPackageDestination.GetSessionIdFromFolderName(fileInfo.Name);
        }

        public IList<DataPackage> GetEmpty(DataPackageOrigin origin, FileType fileType)
        {
            return _packageIndex.GetEntries(origin)
                .Where(it => it.FileType == fileType || fileType == FileType.FILE_TYPE_UNKNOWN)
                .Select(it => GetEmptyDataPackage(origin, it))
                .ToList();
        }

        public IList<DataPackage> GetEmpty(DataPackageOrigin origin)
        {
            return GetEmpty(origin, FileType.FILE_TYPE_UNKNOWN);
        }

        /// <summary>
        /// Works like GetDataPackage but leaves Data unset and never reads the file. It still looks
        /// up the file info to reach the parent folder.
        /// </summary>
        private DataPackage GetEmptyDataPackage(DataPackageOrigin origin, FileListEntry entry)
        {
            var fileInfo = _fileProvider.GetFileInfo(entry.Destination);
            return new DataPackage()
            {
                FileName = entry.FileName,
                FileType = entry.FileType,
                Origin = origin,
                SessionId = ExtractSessionId(fileInfo.Parent),
                Src = entry.Source,
                Dest = entry.Destination
            };
        }

        public async Task DeleteAll(DataPackageOrigin origin, FileType fileType)
        {
            // ToList takes a snapshot before the index changes. Entries hands out the live list
            // that RemoveAll edits, so a lazy query run afterwards would find nothing to delete.
            var entries = _packageIndex.GetEntries(origin)
                .Where(it => it.FileType == fileType || fileType == FileType.FILE_TYPE_UNKNOWN)
                .ToList();

            // With FileType.FILE_TYPE_UNKNOWN the index drops the entries of every type, matching the
            // files collected above and deleted below.
            await _packageIndex.DeleteAll(origin, fileType);

            foreach (var entry in entries)
            {
                // Files are deleted after the index update, so no remaining entry names a file
                // that is already gone.
                _fileProvider.GetFileInfo(entry.Destination).Delete();
            }
        }
    }
}
