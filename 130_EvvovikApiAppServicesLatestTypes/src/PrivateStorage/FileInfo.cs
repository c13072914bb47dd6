/*
 * Describes one stored file by name, byte size, creation time and a URL for getting it; not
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
