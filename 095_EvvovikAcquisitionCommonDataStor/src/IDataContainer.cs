/*
 * Declares a container that exposes its metadata, data packages, descriptive info and two names,
 * all read-only through this interface.
 */
using Evvovik.Acquisition.Common.DataStorage.FileSystem;

namespace Evvovik.Acquisition.Common.DataStorage
{
    public interface IDataContainer
    {
        IMetadata Metadata { get; }

        IDataPackages DataPackages { get; }

        IDataContainerInfo Info { get; }

        string Name { get; }

        string FullName { get; }
    }
}
