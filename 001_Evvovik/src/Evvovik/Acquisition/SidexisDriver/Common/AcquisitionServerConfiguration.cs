/*
 * Holds a list of acquisition servers that the constructor creates empty. Only the class can
 * replace the list, but callers can still add or remove entries in it. The two extended subclasses
 * add nothing to the base, and RegisteredDeviceInfoKeys has no members beyond an empty
 * constructor.
 */
using Evvovik.Acquisition.Common.Defines;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.SidexisDriver.Common
{
    public class AcquisitionServerConfiguration
    {
        public AcquisitionServerConfiguration()
        {
            AcquisitionServers = new List<Evvovik.Acquisition.Common.Defines.AcquisitionServer>();
        }

        public List<Evvovik.Acquisition.Common.Defines.AcquisitionServer> AcquisitionServers { get; private set; }

    }

    public class ExtendedAcquisitionServerConfiguration : AcquisitionServerConfiguration
    {
        public ExtendedAcquisitionServerConfiguration()
        {
        }
    }


    public class ExtendedAcquisitionServerConfigurationV2 : AcquisitionServerConfiguration
    {
        public ExtendedAcquisitionServerConfigurationV2()
        {
        }
    }

    public class RegisteredDeviceInfoKeys
    {
        public RegisteredDeviceInfoKeys()
        {

        }
    }
}
