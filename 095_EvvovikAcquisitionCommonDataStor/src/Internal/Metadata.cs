/*
 * Stores typed metadata as files under an IFileProvider, one file per key. A byte[] value is
 * written raw to a file named by the key; any other value is XML-serialized into key + ".xml". All
 * write and read paths, synchronous or async, share one SemaphoreSlim and call the same internal
 * helpers, so only one of them touches the files at a time. Reads throw KeyNotFoundException when
 * the file chosen by the type parameter is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.DataStorage.FileSystem;
using Evvovik.Acquisition.Common.DataStorage.Internal.Utils;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    internal class Metadata : IMetadata
    {
        /// <summary>
        /// A count of 1 of 1 makes this a mutex shared by Wait and WaitAsync callers; it is not
        /// reentrant, so the internal helpers must not acquire it again.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _meadataLock = new System.Threading.SemaphoreSlim(1, 1);
        private readonly IFileProvider _fileProvider;
        public Metadata(IFileProvider fileProvider)
        {
            _fileProvider = fileProvider;
        }

        public async Task AddOrReplaceAsync<T>(string key, T value)
        {
            await _meadataLock.WaitAsync();
            try
            {
                this.InternalAddOrReplace(key, value);
            }
            finally
            {
                _meadataLock.Release();
            }
        }

        private void InternalAddOrReplace<T>(string key, T value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            // The storage form is chosen by the value's runtime type, whereas Contains and
            // InternalGet choose it by T.
            var byteArrayValue = value as byte[];
            if (byteArrayValue != null)
            {
                AddBinaryData(key, byteArrayValue);
            }
            else
            {
                AddXmlData(key, value);
            }
        }

        private void AddBinaryData(string key, byte[] byteArray)
        {
            using (var stream = new FileStream(this.GetByteArraMetadataFileInfo(key).FullPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write))
            {
                // FileMode.OpenOrCreate does not truncate, so SetLength(0) drops the old bytes;
                // without it, writing 3 bytes over a 10-byte file would leave 7 stale bytes.
                stream.SetLength(0);
                stream.Write(byteArray, 0, byteArray.Length);
            }
        }

        private IFileInfo GetByteArraMetadataFileInfo(string key)
        {
            return this._fileProvider.GetFileInfo(key);
        }

        private void AddXmlData<T>(string key, T value)
        {
            using (var stream = GetXmlMetadataFileInfo(key).OpenOrCreate())
            {
                // The stream from OpenOrCreate keeps existing content, so truncating first stops a
                // shorter XML document from being followed by the tail of a longer old one.
                stream.SetLength(0);
                XmlFileSerializer.Serialize(stream, value);
            }
        }

        private IFileInfo GetXmlMetadataFileInfo(string key)
        {
            string keyWithExtension = key + ".xml";
            return _fileProvider.GetFileInfo(keyWithExtension);
        }

        public void AddOrReplace<T>(string key, T value)
        {
            _meadataLock.Wait();

            try
            {
                this.InternalAddOrReplace(key, value);
            }
            finally
            {
                _meadataLock.Release();
            }
        }

        public bool Contains<T>(string key)
        {
            return IsXmlMetadata<T>() ? GetXmlMetadataFileInfo(key).Exists : GetByteArraMetadataFileInfo(key).Exists;
        }

        private bool IsXmlMetadata<T>()
        {
            // byte[] is the only type stored raw; every other T, including object, maps to the
            // .xml file.
            return typeof(T) != typeof(byte[]);
        }

        public async Task<T> GetAsync<T>(string key)
        {
            await _meadataLock.WaitAsync();
            try
            {
                return this.InternalGet<T>(key);
            }
            finally
            {
                _meadataLock.Release();
            }
        }

        private T InternalGet<T>(string key)
        {
            // Checking first turns a missing file into KeyNotFoundException instead of an IO
            // exception from opening the stream.
            if (!this.Contains<T>(key))
            {
                throw new KeyNotFoundException();
            }

            T returnValue;
            if (IsXmlMetadata<T>())
            {
                using (var stream = new FileStream(GetXmlMetadataFileInfo(key).FullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    returnValue = XmlFileSerializer.Deserialize<T>(stream);
                }
            }
            else
            {
                // The raw bytes go through Convert.ChangeType to be returned as the static type T.
                return (T)Convert.ChangeType(GetByteArraMetadataFileInfo(key).ReadAllBytes(), typeof(T));
            }

            return returnValue;
        }

        public T Get<T>(string key)
        {
            _meadataLock.Wait();
            try
            {
                return this.InternalGet<T>(key);
            }
            finally
            {
                _meadataLock.Release();
            }
        }
    }
}
