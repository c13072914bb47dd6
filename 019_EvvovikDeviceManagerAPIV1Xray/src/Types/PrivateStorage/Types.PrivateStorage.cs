/*
 * A recursive directory tree: each DirectoryList holds its files and its nested DirectoryList
 * children, and each file carries its size, creation time and a URL string.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.PrivateStorage
{
    public class DirectoryList
    {
        public string Name { get; set; }
        public FileInfo[] Files { get; set; }
        public DirectoryList[] Directories { get; set; }
    }

    public class FileInfo
    {
        public string Name { get; set; }
        public long SizeInBytes { get; set; }
        public System.DateTime CreationTime { get; set; }
        public string GetUrl { get; set; }
    }
}
