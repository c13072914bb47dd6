/*
 * Describes one node of a directory tree: its name, the files directly inside it, and child
 * DirectoryList nodes that nest recursively to any depth.
 */
#nullable enable

namespace Evvovik.Api.AppServices.V3.Types.PrivateStorage
{
    public class DirectoryList
    {
        #region Fields

        private string? _name;
        /// <summary>
        /// FileInfo resolves to the PrivateStorage type in this namespace, not System.IO.FileInfo.
        /// Both arrays stay null until assigned, so callers must handle null as well as empty.
        /// </summary>
        private FileInfo[]? _files;
        private DirectoryList[]? _directories;

        #endregion

        #region Properties

        public string? Name
        {
            get => _name;
            set => _name = value;
        }

        public FileInfo[]? Files
        {
            get => _files;
            set => _files = value;
        }

        public DirectoryList[]? Directories
        {
            get => _directories;
            set => _directories = value;
        }

        #endregion

        #region Constructor

        public DirectoryList()
        {
        }

        #endregion
    }
}
