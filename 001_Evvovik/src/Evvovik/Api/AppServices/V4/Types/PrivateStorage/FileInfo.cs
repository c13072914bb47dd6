/*
 * Describes one file in a DirectoryList: its name, size in bytes, creation time and a GetUrl
 * string.
 */
using System;
using Newtonsoft.Json;

namespace Evvovik.Api.AppServices.V4.Types.PrivateStorage
{
    public class FileInfo
    {
        public string Name { get; set; }

        public long SizeInBytes { get; set; }

        public DateTime CreationTime { get; set; }

        public string GetUrl { get; set; }
    }
}
