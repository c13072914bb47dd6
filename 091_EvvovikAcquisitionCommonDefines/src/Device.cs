/*
 * Models a networked acquisition device as an XML-serializable record: identity, network settings,
 * ports, hardware sets, capabilities and versions. Ports and hardware sets are kept unique by name
 * through the add methods, which remove an existing entry before appending. The copy constructor
 * rebuilds both lists through those same methods. The three GetSensorType methods scan the
 * capability technology list and translate the first recognised technology description for their
 * modality into a SensorType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Exceptions;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Serializable Container for Device
    /// </summary>
    [Serializable()]
    public class Device : DeviceBase
    {
        [XmlElement(ElementName = "METADATA_KEY")]
        public static string METADATA_KEY = "Evvovik.Acquisition.Common.Defines.Device";
        
        /// <summary>
        /// Copies a device, including inherited members such as IpAddress and Name. Ports go
        /// through AddDevicePort, so source ports that share a name collapse to the last one.
        /// Hardware sets are cloned with the HardwareSet copy constructor, which gives new set
        /// objects with new component lists that hold the same component objects. The machine-name
        /// array is assigned by reference, so both devices share it. Version is taken from the
        /// source rather than reset to 2.0.
        /// </summary>
        public Device(Device copyDevice)
        {            
            Guid = copyDevice.Guid;
            DeviceType = copyDevice.DeviceType;
            IpAddress = copyDevice.IpAddress;
            EthernetAddress = copyDevice.EthernetAddress;
            if (copyDevice.Ports != null)
            {
                foreach (DevicePort p in copyDevice.Ports)
                {
                    AddDevicePort(p);
                }
            }
            Name = copyDevice.Name;
            Location = copyDevice.Location;
            SubnetMask = copyDevice.SubnetMask;
            StandardGateway = copyDevice.StandardGateway;
            AcquisitionServer = copyDevice.AcquisitionServer;
            DeviceCaps = copyDevice.DeviceCaps;
            Version = copyDevice.Version;
            IconUri = copyDevice.IconUri;
            if (copyDevice.HardwareSets != null)
            {
                foreach (var hwSet in copyDevice.HardwareSets)
                {
                    HardwareSet hS = new HardwareSet(hwSet);
                    AddHardwareSet(hS);
                }
            }
            SerialNumber = copyDevice.SerialNumber;
            MigratedFromVersion = copyDevice.MigratedFromVersion;
            ExclusivelyBoundMachineNames = copyDevice.ExclusivelyBoundMachineNames;
            deviceVariant = copyDevice.deviceVariant;
        }

        /// <summary>
        /// New devices start at version 2.0, and MigratedFromVersion stays null until set.
        /// </summary>
        public Device() : base()
        {
            Version = 2.0;                        
        }

        [XmlElement(ElementName = "Version")]
        public Double Version { get; set; }

        [XmlElement(ElementName = "MigratedFromVersion")]
        public double? MigratedFromVersion { get; set; }

        [XmlElement(ElementName = "Guid")]
        public Guid Guid { get; set; }
        
        [XmlElement(ElementName = "EthernetAddress")]
        public string EthernetAddress { get; set; }

        /// <summary>
        /// Each port is written as a sibling Port element with no wrapper; filling the list through
        /// AddDevicePort keeps the names unique.
        /// </summary>
        [XmlElement(ElementName = "Port")]
        public List<DevicePort> Ports { get; set; }        

        [XmlElement(ElementName = "ExclusivelyBoundMachineNames")]
        public string[] ExclusivelyBoundMachineNames { get; set; }

        [XmlElement(ElementName = "AcquisitionServer")]
        public AcquisitionServer AcquisitionServer { get; set; }

        [XmlElement(ElementName = "DeviceCaps")]
        public DeviceCaps DeviceCaps { get; set; }

        [XmlElement(ElementName = "IconUri")]
        public string IconUri { get; set; }

        /// <summary>
        /// Serialized as one HardwareSets element per set, again without a wrapping element.
        /// </summary>
        [XmlElement(ElementName = "HardwareSets")]
        public List<HardwareSet> HardwareSets { get; set; }

        /// <summary>
        /// Has no XmlElement attribute, so XmlSerializer writes it under its own member name,
        /// deviceVariant.
        /// </summary>
        public DeviceVariant deviceVariant { get; set; }

        public override string ToString()
        {
            try
            {
                // Each port becomes a line "- port" ended by CRLF. A null or empty list
                // contributes nothing, so the Ports header is followed directly by Name.
                string x = Ports != null && Ports.Count > 0 ? Ports.Aggregate(string.Empty, (current, port) => current + string.Format("- {0}\r\n", port)) : string.Empty;
                return string.Format("Dump:         \r\nGuid:      {0}\r\nIpAddress: {1}\r\nPorts:     \r\n{2}Name:      {3}\r\nLocation:  {4}\r\n---------------------------------",
                    Guid, IpAddress, x, Name, Location);                
            }
            catch (Exception)
            {
                // Any failure while formatting, such as a port whose ToString throws, yields an
                // empty string instead of propagating.
                return "";
            }
        }

        /// <summary>
        /// Replaces any port with the same name: the old entry is removed and the new one appended,
        /// so a replaced port moves to the end of the list. The list is created on first use.
        /// </summary>
        public void AddDevicePort(DevicePort devicePort)
        {
            if (Ports == null)
            {
                Ports = new List<DevicePort>();
            }

            RemoveDevicePortByName(devicePort.Name);

            Ports.Add(devicePort);
        }

        /// <summary>
        /// Follows the same replace-by-name rule as the other overload, building the port from a
        /// name and a value.
        /// </summary>
        public void AddDevicePort(DevicePortName portName, int value)
        {
            if (Ports == null)
            {
                Ports = new List<DevicePort>();
            }

            RemoveDevicePortByName(portName);

            Ports.Add(new DevicePort { Name = portName, Value = value });
        }

        /// <summary>
        /// Returns the first port with the given name. A null list or no match throws
        /// ItemNotFoundException, so use TryGetDevicePort where absence is expected.
        /// </summary>
        public DevicePort GetDevicePort(DevicePortName name)
        {
            if (Ports != null)
            {
                for (int idx = 0; idx < Ports.Count; idx++)
                {
                    if (Ports[idx].Name == name)
                    {
                        return Ports[idx];
                    }
                }
            }

            throw new ItemNotFoundException(string.Format("Port with name {0} not found!", name));
        }

        /// <summary>
        /// Non-throwing lookup: returns true with the first matching port, or false with devicePort
        /// set to its default value.
        /// </summary>
        public bool TryGetDevicePort(DevicePortName name, out DevicePort devicePort)
        {
            if(Ports != null)
            {
                for(int idx = 0; idx < Ports.Count; idx++)
                {
                    if(Ports[idx].Name == name)
                    {
                        devicePort = Ports[idx];
                        return true;
                    }
                }
            }
            devicePort = default(DevicePort);
            return false;
        }

        /// <summary>
        /// Removes only the first port with that name and then returns; a list filled through
        /// AddDevicePort holds at most one port per name. A null list or a missing name changes
        /// nothing.
        /// </summary>
        public void RemoveDevicePortByName(DevicePortName name)
        {
            if (Ports != null)
            {
                for (int idx = 0; idx < Ports.Count; idx++)
                {
                    if (Ports[idx].Name == name)
                    {
                        Ports.RemoveAt(idx);
                        return;
                    }
                }
            }
        }       

        /// <summary>
        /// Follows the same replace-by-name rule as AddDevicePort, keyed on the set's Name. Names
        /// are compared with string equality, so two null names also count as a match.
        /// </summary>
        public void AddHardwareSet(HardwareSet hwSet)
        {
            if(HardwareSets == null)
            {
                HardwareSets = new List<HardwareSet>();
            }

            RemoveHardwareSetByName(hwSet.Name);

            HardwareSets.Add(hwSet);
        }

        public void RemoveHardwareSetByName(string name)
        {
            if(HardwareSets == null)
            {
                return;
            }

            for(int idx = 0; idx < HardwareSets.Count; idx++)
            {
                if(HardwareSets[idx].Name == name)
                {
                    HardwareSets.RemoveAt(idx);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes only the first set of the given type; any other sets of that type remain.
        /// </summary>
        public void RemoveHardwareSetByType(HARDWARE_SET_TYPE type)
        {
            if(HardwareSets == null)
            {
                return;
            }

            for(int idx = 0; idx < HardwareSets.Count; idx++)
            {
                if(HardwareSets[idx].Type == type)
                {
                    HardwareSets.RemoveAt(idx);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first set of the given type, or null when there is none or the list is null.
        /// </summary>
        public HardwareSet TryGetHardwareSetWithType(HARDWARE_SET_TYPE type)
        {
            if(HardwareSets == null)
            {
                return null;
            }

            for(int idx = 0; idx < HardwareSets.Count; idx++)
            {
                if (HardwareSets[idx].Type == type)
                {
                    return HardwareSets[idx];
                }
            }

            return null;
        }

        /// <summary>
        /// Walks the technology list in order and returns at the first panoramic technology
        /// description it recognises, skipping descriptions not named in the switch. If the list is
        /// null or nothing matches, the result is SensorType.None.
        /// </summary>
        public SensorType GetSensorTypePan()
        {
            SensorType result = SensorType.None;
            if (DeviceCaps.TechnologyList != null)
            {
                foreach (DeviceTechnology deviceTechnology in DeviceCaps.TechnologyList)
                {
                    DEVICE_TECHNOLOGY_DESCRIPTION dtd = deviceTechnology.TechnologyDesc;


                    switch (dtd)
                    {
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_AJAT_TYPE1:
                            result = SensorType.Ajat;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE1:
                            result = SensorType.Hamamatsu;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE2:
                            result = SensorType.Hamamatsu2;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE3:
                            result = SensorType.Hamamatsu3;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_SPCS_TYPE1:
                            result = SensorType.PCS;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_TDI_TYPE1:
                            result = SensorType.TDI;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_HPCS:
                            result = SensorType.PanGeneric;
                            return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same pattern for ceph; two different ceph technology descriptions both map to
        /// SensorType.TDI.
        /// </summary>
        public SensorType GetSensorTypeCeph()
        {
            SensorType result = SensorType.None;
            if (DeviceCaps.TechnologyList != null)
            {
                foreach (DeviceTechnology deviceTechnology in DeviceCaps.TechnologyList)
                {
                    DEVICE_TECHNOLOGY_DESCRIPTION dtd = deviceTechnology.TechnologyDesc;

                    switch (dtd)
                    {
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_CEPH_TECHNOLOGY_FIRST:
                            result = SensorType.TDI;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_CEPH_RIGHT_FROM_TDI_SHIFT_SENSOR:
                            result = SensorType.TDI;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_CEPH_TECHNOLOGY_HPCS:
                            result = SensorType.CephGeneric;
                            return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same pattern for volume, with one difference: the generic volume description matches and
        /// returns SensorType.None at once, so a later entry with a specific sensor is never
        /// reached. For example, a list holding the generic description before the type-2
        /// description yields None, while the reverse order yields the type-2 sensor type.
        /// </summary>
        public SensorType GetSensorType3D()
        {
            SensorType result = SensorType.None;
            if (DeviceCaps.TechnologyList != null)
            {
                foreach (DeviceTechnology deviceTechnology in DeviceCaps.TechnologyList)
                {
                    DEVICE_TECHNOLOGY_DESCRIPTION dtd = deviceTechnology.TechnologyDesc;

                    switch (dtd)
                    {
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_FP_HAMAMATSU_TYPE1:
                            result = SensorType.Hamamatsu;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_FP_HAMAMATSU_TYPE2:
                            result = SensorType.Hamamatsu2;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_FP_HAMAMATSU_TYPE3:
                            result = SensorType.Hamamatsu3;
                            return result;
                        case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_GENERIC:
                            result = SensorType.None;
                            return result;
                    }
                }
            }

            return result;
        }
    }
}
