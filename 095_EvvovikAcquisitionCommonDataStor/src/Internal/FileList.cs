/*
 * Keeps one XML list file of index entries, both in memory and on disk. The constructor reads the
 * file once, or starts empty when it does not exist. After that, the in-memory list is the source,
 * and each change rewrites the whole file from it. A one-slot semaphore serializes adding and
 * removing, so two writes never interleave in the file.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.DataStorage.FileSystem;
using Evvovik.Acquisition.Common.DataStorage.Internal.Utils;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    internal class FileList
    {
        private readonly IFileInfo _fileInfo;
        private readonly List<FileListEntry> _entries;

        private readonly SemaphoreSlim _fileListLock = new SemaphoreSlim(1, 1);

        public FileList(IFileInfo fileInfo)
        {
            _fileInfo = fileInfo;
            // The file is loaded only here; changes made to it outside this instance are not seen
            // later.
            _entries = LoadEntries();
        }

        public IEnumerable<FileListEntry> Entries => _entries;

        public async Task AddEntryAsync(FileListEntry entry)
        {
            await _fileListLock.WaitAsync();
            try
            {
                using (var fileStream = _fileInfo.OpenOrCreate())
                {
                    // The entry joins the in-memory list before writing, and the full list, not
                    // only the new entry, is serialized.
                    _entries.Add(entry);
                    var serializationWrapper = new FileListSerializationWrapper(_entries);
                    XmlFileSerializer.Serialize(fileStream, serializationWrapper);
                }
            }
            finally
            {
                _fileListLock.Release();
            }
        }

        private List<FileListEntry> LoadEntries()
        {
            if (!_fileInfo.Exists)
            {
                return new List<FileListEntry>();
            }

            using (var fileStream = _fileInfo.OpenOrCreate())
            {
                return XmlFileSerializer.Deserialize<FileListSerializationWrapper>(fileStream).Entries;
            }
        }

        public async Task RemoveAll(FileType fileType)
        {
            await _fileListLock.WaitAsync();
            try
            {
                using (var fileStream = _fileInfo.OpenOrCreate())
                {
                    // FileType.FILE_TYPE_UNKNOWN acts as "no filter", as in DataPackages.
                    _entries.RemoveAll(it => it.FileType == fileType || fileType == FileType.FILE_TYPE_UNKNOWN);
                    // Truncation is needed because the remaining list can be shorter than the old
                    // file; without it, the tail of the previous XML would stay after the new
                    // content.
                    fileStream.SetLength(0);
                    var serializationWrapper = new FileListSerializationWrapper(_entries);
                    XmlFileSerializer.Serialize(fileStream, serializationWrapper);
                }
            }
            finally
            {
                _fileListLock.Release();
            }
        }
    }
}
