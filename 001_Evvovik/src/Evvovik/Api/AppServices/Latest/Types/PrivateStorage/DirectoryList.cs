/*
 * Recursive directory tree: each node holds its files and its child directory nodes.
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
