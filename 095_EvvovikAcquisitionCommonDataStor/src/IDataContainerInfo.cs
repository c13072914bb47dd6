using System;
using System.Threading.Tasks;

using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Common.DataStorage
{
    /// <summary>
    /// The state of a data container. 
    /// </summary>
    public enum DataContainerState
    {
        /// <summary>
        /// Gets the unknown.
        /// </summary>
        /// <value>
        /// The unknown.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("unknown")]
        Unknown = -1,

        /// <summary>
        /// Gets the initialized.
        /// </summary>
        /// <value>
        /// The initialized.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("initialized")]
        Initialized,

        /// <summary>
        /// Gets the working.
        /// </summary>
        /// <value>
        /// The working.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("working")]
        Working,

        /// <summary>
        /// Gets the ready.
        /// </summary>
        /// <value>
        /// The ready.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("ready")]
        Ready,

        /// <summary>
        /// Gets the finished.
        /// </summary>
        /// <value>
        /// The finished.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("finished")]
        Finished,
    }

    /// <summary>
    /// The type of the data container. 
    /// </summary>
    public enum DataContainerType
    {
        /// <summary>
        /// Gets the standard exposure type.
        /// </summary>
        /// <value>
        /// The standard exposure type.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("standardexposure")]
        StandardExposure,

        /// <summary>
        /// Gets the service type.
        /// </summary>
        /// <value>
        /// The service type.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("service")]
        Service,

        /// <summary>
        /// Gets the firmware update type.
        /// </summary>
        /// <value>
        /// The firmware update type.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("swupdate")]
        FirmwareUpdate,

        /// <summary>
        /// Gets the status port type.
        /// </summary>
        /// <value>
        /// The status port type.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("statusport")]
        StatusPort,

        /// <summary>
        /// Gets the network config type.
        /// </summary>
        /// <value>
        /// The network config type.
        /// </value>
        [System.Xml.Serialization.XmlEnumAttribute("networkconfig")]
        NetworkConfig,
    }

    /// <summary>
    /// Provides data container state.
    /// </summary>
    public interface IDataContainerInfo
    {
        /// <summary>
        /// Gets the user-defined comment.
        /// </summary>
        string Comment { get; }
        /// <summary>
        /// Gets the creation date.
        /// </summary>
        DateTime CreationDate { get; }
        /// <summary>
        /// Gets the creator guid.
        /// </summary>
        string Creator { get; }
        /// <summary>
        /// Gets the container data state.
        /// </summary>
        DataContainerState State { get; }
        /// <summary>
        /// Gets the container type.
        /// </summary>
        DataContainerType Type { get; }
        /// <summary>
        /// Gets the order id.
        /// </summary>
        Guid OrderId { get; }
        /// <summary>
        /// Gets the container version.
        /// </summary>
        string Version { get; }
        /// <summary>
        /// Gets the patient id.
        /// </summary>
        Guid PatientId { get; }
        /// <summary>
        /// Gets the device program.
        /// </summary>
        DeviceProgram DeviceProgram { get; }

        /// <summary>
        /// Changes are applied through the wrapper passed to the action.
        /// </summary>
        Task UpdateAsync(Action<DataContainerInfoUpdateWrapper> updateAction);

        /// <summary>
        /// Reloads data container properties.
        /// </summary>
        Task Reload();
    }
}
