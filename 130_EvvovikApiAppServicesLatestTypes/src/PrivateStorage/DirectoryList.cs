/*
 * Describes a directory tree recursively: a name, its files and nested DirectoryList entries.
 */
namespace Evvovik.Api.AppServices.Latest.Types.PrivateStorage
{
    public class DirectoryList
    {
        public string Name { get; set; }
        public FileInfo[] Files { get; set; }
        public DirectoryList[] Directories { get; set; }
    }
}
