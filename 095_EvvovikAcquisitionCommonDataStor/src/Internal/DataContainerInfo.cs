/*
 * Holds the container's descriptive record in memory and keeps it in the metadata store under one
 * key. The constructor loads the stored record, or creates and saves a new one; properties read
 * the cached value; UpdateAsync edits it in place and writes it back; Reload replaces it with the
 * stored copy. A one-slot semaphore keeps an update and a reload from running at once, but plain
 * property reads do not take it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.DataStorage.Internal.Utils;
using Evvovik.Acquisition.Common.Utils;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    internal class DataContainerInfo : IDataContainerInfo
    {
        private readonly IMetadata _metadata;
        private readonly IDateTime _dateTime;
        private readonly SemaphoreSlim _infoLock = new SemaphoreSlim(1, 1);
        private const string DATA_CONTAINER_INFO_FILE = "DataContainer";
        private DataContainerInfoValue _value;

        public DataContainerInfo(IMetadata metadata, IDateTime dateTime)
        {
            _metadata = metadata;
            _dateTime = dateTime;
            // Runs synchronously, so the record exists in memory and in the store once
            // construction returns.
            GetOrCreateValue();
        }

        public string Comment => _value.Comment;

        public DateTime CreationDate => _value.CreationDate;

        public string Creator => _value.Creator;

        public DataContainerState State => _value.State;

        public DataContainerType Type => _value.Type;

        public Guid OrderId => _value.OrderId;

        public string Version => _value.Version;

        public Guid PatientId => _value.PatientId;

        public DeviceProgram DeviceProgram => _value.DeviceProgram;

        public async Task UpdateAsync(Action<DataContainerInfoUpdateWrapper> updateValue)
        {
            await _infoLock.WaitAsync();
            try
            {
                var wrapper = new DataContainerInfoUpdateWrapper(_value);
                // The callback mutates _value in place, so the new values stay in memory even if
                // the save below fails.
                updateValue(wrapper);

                await RetryHelper.RetryAsync(async () =>
                {
                    await _metadata.AddOrReplaceAsync(DATA_CONTAINER_INFO_FILE, _value);
                }, 100, 3);  // retry 3-times after 100ms
            }
            finally
            {
                _infoLock.Release();
            }
        }

        public async Task Reload()
        {
            await _infoLock.WaitAsync();
            try
            {
                _value = await _metadata.GetAsync<DataContainerInfoValue>(DATA_CONTAINER_INFO_FILE);
            }
            finally
            {
                _infoLock.Release();
            }
        }

        private void GetOrCreateValue()
        {
            if (_metadata.Contains<DataContainerInfoValue>(DATA_CONTAINER_INFO_FILE))
            {
                _value = _metadata.Get<DataContainerInfoValue>(DATA_CONTAINER_INFO_FILE);
            }
            else
            {
                // The default constructor has already set Version, so a new record carries it
                // without further steps.
                _value = new DataContainerInfoValue()
                {
                    CreationDate = _dateTime.Now.Instance
                };
                _metadata.AddOrReplace(DATA_CONTAINER_INFO_FILE, _value);
            }
        }
    }
}
