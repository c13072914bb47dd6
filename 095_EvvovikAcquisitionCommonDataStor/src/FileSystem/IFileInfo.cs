/*
 * Abstracts one file or directory entry: its existence, kind, names and parent, plus opening,
 * reading, deleting and moving it.
 */
using System.IO;

namespace Evvovik.Acquisition.Common.DataStorage.FileSystem
{
    public interface IFileInfo
    {
        bool Exists { get; }

        bool IsDirectory { get; }

        string Name { get; }

        string FullPath { get; }

        IFileInfo Parent { get; }

        Stream OpenOrCreate();

        byte[] ReadAllBytes();

        void Delete();

        void Move(IFileInfo destination);
    }
}
