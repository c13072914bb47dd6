using System;

namespace Evvovik.DeviceManager.Common.Tools.IO.FileSystem
{
    /// <summary>
    /// Specifies information related to files and directories.
    /// </summary>
    public interface IFileInfo
    {
        /// <summary>
        /// True if the file or directory exists.
        /// </summary>
        bool Exists { get; }

        /// <summary>
        /// True if the resource is a directory.
        /// </summary>
        bool IsDirectory { get; }

        /// <summary>
        /// The name of the resource. For example, the file name or directory name without the full path.
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// File extension, including the dot.
        /// </summary>
        string Extension { get; }

        /// <summary>
        /// The full path to the resource.
        /// </summary>
        string FullPath { get; }

        /// <summary>
        /// Setting this changes the timestamp of the entry on disk.
        /// </summary>
        DateTime CreationTime { get; set; }

        /// <summary>
        /// The parent directory
        /// </summary>
        IFileInfo Parent { get; }

        /// <summary>
        /// Opens the file and resets the file pointer position to the start. Creates parent directories if needed.
        /// </summary>
        System.IO.Stream OpenOrCreate();

        /// <summary>
        /// Returns an empty array for a missing file; directories throw.
        /// </summary>
        byte[] ReadAllBytes();


        /// <summary>
        /// Does nothing when the entry does not exist; directories are deleted with their contents.
        /// </summary>
        void Delete();

        /// <summary>
        /// Moves this <see cref="IFileInfo"/> to the <paramref name="destination" />
        /// </summary>
        void Move(IFileInfo destination);
    }
}
