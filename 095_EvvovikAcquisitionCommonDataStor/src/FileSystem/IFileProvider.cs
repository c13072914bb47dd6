/*
 * Resolves paths into file entries, directory listings or directory entries, and registers a
 * change handler with a filter and optional subdirectory recursion.
 */
using System.IO;

namespace Evvovik.Acquisition.Common.DataStorage.FileSystem
{
    public interface IFileProvider
    {
        IFileInfo GetFileInfo(string subPath);

        IDirectoryContents GetDirectoryContents(string path);

        IFileInfo GetDirectoryInfo(string path);

        void Watch(FileSystemEventHandler eventHandler, string filter, bool includeSubdirectories);
    }
}
