using System;
using System.IO;
using System.Threading.Tasks;

namespace Evvovik.DeviceManager.API.V1.Xray.Storage
{
    /// <summary>
    /// Interface for a service to retrieve or store metadata for media and patients.
    /// </summary>
    public interface IMetadataService
    {
        /// <summary>
        /// Gets metadata from a resource identified by its Guid. The metadata will be identified by the provided metadata path.
        /// Note that the metadata path has to be unique for the resource, otherwise metadata will be overwritten.
        /// </summary>
        /// <param name="anchorGuid">The Guid of the item to retrieve metadata for.</param>
        /// <param name="metadataPath">The metadata path as defined by your microservice.</param>
        Task<Stream> GetMetadataAsync(Guid anchorGuid, string metadataPath);

        /// <summary>
        /// Gets metadata from a resource identified by its Guid. The metadata will be identified by the provided metadata path and namespace.
        /// Note that the metadata path has to be unique within the resource namespace for the resource identified by the anchorGuid, otherwise metadata will be overwritten.
        /// </summary>
        /// <param name="anchorGuid">The Guid of the item to retrieve metadata for.</param>
        /// <param name="metadataNamespace">The metadata namespace as defined by your microservice.</param>
        /// <param name="metadataPath">The metadata path as defined by your microservice.</param>
        /// <returns></returns>
        Task<Stream> GetMetadataAsync(Guid anchorGuid, string metadataNamespace, string metadataPath);

        /// <summary>
        /// Gets aggregated metadata from a resource identified by its Guid.
        /// Schemas will be aggregated by their namespace and appended as different json nodes to the data stream.
        /// If the metadata can't aggregated into a complete view or the underlying service fails to aggregate the data then an exception is thrown.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the data that is matched against the aggregated data based on namespace.
        /// </typeparam>
        /// <param name="anchorGuid">
        /// The Guid of the item to retrieve aggregated metadata for.
        /// Eg. the guid of an image.
        /// </param>
        /// <returns>
        /// An object of type T containing the metadata
        /// </returns>
        Task<T> GetMetadataAsync<T>(Guid anchorGuid);

        /// <summary>
        /// Stores metadata for a resource identified by its Guid. The metadata will be identified by the provided metadata path. Note that the metadata path has to be unique for the resource, otherwise metadata will be overwritten.
        /// Note that the metadata path has to be unique for the resource, otherwise metadata will be overwritten.
        /// </summary>
        /// <param name="anchorGuid">The Guid of the item to store metadata for.</param>
        /// <param name="metadata">The metadata as defined by your microservice.</param>
        /// <param name="metadataPath">The metadata path as defined by your microservice.</param>
        /// <returns></returns>
        Task StoreMetadataAsync(Guid anchorGuid, Stream metadata, string metadataPath);

        /// <summary>
        /// Stores metadata for a resource identified by its Guid. The metadata will be identified by the provided metadata path and namespace.
        /// Note that the metadata path has to be unique within the resource namespace for the resource identified by the anchorGuid, otherwise metadata will be overwritten.
        /// </summary>
        /// <param name="anchorGuid">The Guid of the item to store metadata for.</param>
        /// <param name="metadata">The metadata as defined by your microservice.</param>
        /// <param name="metadataNamespace">The metadata namespace as defined by your microservice.</param>
        /// <param name="metadataPath">The metadata path.</param>
        /// <returns></returns>
        Task StoreMetadataAsync(Guid anchorGuid, Stream metadata, string metadataNamespace, string metadataPath);

        /// <summary>
        /// Stores metadata for a resource identified by its Guid.
        /// The metadata type (namespace) has to be specified in the JsonDataContractElementAttribute of the specified type.
        /// If the code is called multiple times with the same Json type but different values the same underlying schema will be updated.
        /// </summary>
        Task StoreMetadataAsync<T>(Guid anchorGuid, T metadata);
    }
}
