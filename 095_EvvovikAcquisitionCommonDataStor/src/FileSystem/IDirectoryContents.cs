/*
 * Enumerable sequence of IFileInfo entries that also reports whether it Exists.
 */
using System.Collections.Generic;

namespace Evvovik.Acquisition.Common.DataStorage.FileSystem
{
    public interface IDirectoryContents : IEnumerable<IFileInfo>
    {
        bool Exists { get; }
    }
}
