/*
 * Hands out one FileList per data package origin. Each list is created on first request from a
 * fixed file name in the container root and cached for the life of the loader, so all callers
 * share the same entries and semaphore.
 */
using System.Collections.Generic;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.DataStorage.FileSystem;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    internal class FileListLoader
    {
        private readonly IFileProvider _fileProvider;
        private readonly Dictionary<DataPackageOrigin, FileList> _fileLists;

        public FileListLoader(IFileProvider fileProvider)
        {
            _fileProvider = fileProvider;
            _fileLists = new Dictionary<DataPackageOrigin, FileList>();
        }

        public FileList GetFileList(DataPackageOrigin origin)
        {
            if(!_fileLists.ContainsKey(origin))
            {
                // Creating the list reads its file at once, so a second request for the same
                // origin returns the cached list without touching the disk.
                _fileLists[origin] = CreateNewFileList(origin);
            }
            return _fileLists[origin];
        }

        private FileList CreateNewFileList(DataPackageOrigin origin)
        {
            var path = GetFileListPath(origin);
            var fileInfo = _fileProvider.GetFileInfo(path);
            return new FileList(fileInfo);
        }

        private string GetFileListPath(DataPackageOrigin origin)
        {
            switch (origin)
            {
                // NetApi and DeviceApi packages share a _raw subfolder but are listed in separate
                // files.
                case DataPackageOrigin.NetApi:
                    return "FileList_NetApi.xml";
                case DataPackageOrigin.DeviceApi:
                    return "FileList_Dev.xml";
                case DataPackageOrigin.DataProcessing:
                    return "FileList_DP.xml";
                case DataPackageOrigin.DataProcessingEvaluation:
                    return "FileList_DPEval.xml";
                // Any other origin is listed in this file.
                default:
                    return "FileList_Unknown.xml";
            }
        }
    }
}
