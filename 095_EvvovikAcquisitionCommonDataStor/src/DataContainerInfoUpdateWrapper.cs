/*
 * Gives the callback of DataContainerInfo.UpdateAsync write access to the live info value. Every
 * setter writes straight into the wrapped DataContainerInfoValue, so changes are visible as soon
 * as they are made, before they are persisted.
 */
using System;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Common.DataStorage
{
    public class DataContainerInfoUpdateWrapper
    {
        /// <summary>
        /// This is the same instance DataContainerInfo holds. CreationDate and Version have no
        /// property here, so an update cannot change them.
        /// </summary>
        private readonly Internal.DataContainerInfoValue _value;

        public DataContainerInfoUpdateWrapper(Internal.DataContainerInfoValue value)
        {
            _value = value;
        }

        public DataContainerType Type
        {
            get { return _value.Type; }
            set { _value.Type = value; }
        }

        public string Comment
        {
            get { return _value.Comment; }
            set { _value.Comment = value; }
        }

        public string Creator
        {
            get { return _value.Creator; }
            set { _value.Creator = value; }
        }

        public DataContainerState State
        {
            get { return _value.State; }
            set { _value.State = value; }
        }

        public Guid OrderId
        {
            get { return _value.OrderId; }
            set { _value.OrderId = value;}
        }

        public Guid PatientId
        {
            get { return _value.PatientId; }
            set { _value.PatientId = value; }
        }

        public DeviceProgram DeviceProgram
        {
            get { return _value.DeviceProgram; }
            set { _value.DeviceProgram = value;}
        }
    }
}
