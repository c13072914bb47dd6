/*
 * Describes one stored file as plain data. DirectoryList.Files holds this type, not
 * System.IO.FileInfo.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.PrivateStorage
{
    public class FileInfo
    {
        public string Name { get; set; }
        public long SizeInBytes { get; set; }
        public DateTime CreationTime { get; set; }
        public string GetUrl { get; set; }
    }
}
