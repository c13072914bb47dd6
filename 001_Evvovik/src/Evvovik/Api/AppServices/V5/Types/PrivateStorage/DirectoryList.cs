/*
 * Describes a directory as a tree node: a name, the files directly in it, and child DirectoryList
 * nodes, so a walk over the whole tree has to recurse through Directories.
 */
namespace Evvovik.Api.AppServices.V5.Types.PrivateStorage
{
    public class DirectoryList
    {
        // Fields...
        private string nameValue;
        /// <summary>
        /// Stays null until assigned, and iterating a null array throws, so code listing the files
        /// must check for null first.
        /// </summary>
        private FileInfo[] filesValue;
        /// <summary>
        /// Child nodes of the same type; this is the link that makes the structure a tree.
        /// </summary>
        private DirectoryList[] directoriesValue;

        // Properties
        public string Name
        {
            get
            {
                return this.nameValue;
            }
            set
            {
                this.nameValue = value;
            }
        }

        public FileInfo[] Files
        {
            get
            {
                return this.filesValue;
            }
            set
            {
                this.filesValue = value;
            }
        }

        public DirectoryList[] Directories
        {
            get
            {
                return this.directoriesValue;
            }
            set
            {
                this.directoriesValue = value;
            }
        }
    }
}
