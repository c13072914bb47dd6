/*
 * Ties one directory to its storage views: a single file provider is shared by the data-package
 * store, the metadata store and the container info, which is built on top of the metadata.
 * Building a container reads or creates the info record at once. Equality and hashing follow the
 * file provider alone.
 */
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.DataStorage.FileSystem;
using Evvovik.Acquisition.Common.DataStorage.Internal;
using Evvovik.Acquisition.Common.DataStorage.Internal.Utils;

namespace Evvovik.Acquisition.Common.DataStorage
{
    public class DataContainer : IDataContainer
    {
        private readonly IFileProvider _fileProvider;
        private readonly DataPackages _dataPackages;
        private readonly Metadata _metadata;
        private readonly DataContainerInfo _dataContainerInfo;

        public DataContainer()
        {
        }

        public DataContainer(string path) : this(new PhysicalFileProvider(path))
        {
        }


        public DataContainer(IFileProvider fileProvider)
        {
            _fileProvider = fileProvider;
            _dataPackages = new DataPackages(_fileProvider);
            _metadata = new Metadata(_fileProvider);
            // Info needs the metadata store to exist already, because its constructor reads or
            // writes the info record straight away.
            _dataContainerInfo = new DataContainerInfo(_metadata, new DateTimeWrapper());
        }

        public IMetadata Metadata => _metadata;

        public IDataPackages DataPackages => _dataPackages;

        public IDataContainerInfo Info => _dataContainerInfo;

        public string Name => _fileProvider.GetDirectoryInfo("").Name;

        public string FullName => _fileProvider.GetDirectoryInfo("").FullPath;

        /// <summary>
        /// Zero or one entries in the root count as empty: a root holding one file gives true, two
        /// files give false.
        /// </summary>
        public bool IsEmpty => _fileProvider.GetDirectoryContents("").Count() <= 1;

        public override bool Equals(object obj)
        {
            var container = obj as DataContainer;
            // Two containers are equal when their file providers compare equal by the provider's
            // own Equals; the hash below uses the same provider, so equal containers hash alike.
            return container != null && EqualityComparer<IFileProvider>.Default.Equals(this._fileProvider, container._fileProvider);
        }

        public override int GetHashCode()
        {
            return 718441997 + EqualityComparer<IFileProvider>.Default.GetHashCode(_fileProvider);
        }

        public override string ToString()
        {
            return
                string.Format("[Path: {0}, State: {1}, Created: {2}]", _fileProvider, Info.State, Info.CreationDate);
        }
    }
}
