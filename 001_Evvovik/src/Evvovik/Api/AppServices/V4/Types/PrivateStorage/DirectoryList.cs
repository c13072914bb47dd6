/*
 * Recursive directory tree: each node holds its name, its files and its child directory nodes.
 */
using Newtonsoft.Json;

namespace Evvovik.Api.AppServices.V4.Types.PrivateStorage
{
    public class DirectoryList
    {
        public string Name { get; set; }

        public FileInfo[] Files { get; set; }

        public DirectoryList[] Directories { get; set; }
    }
}
