/*
 * Holds a list of acquisition servers that the constructor creates empty, so callers can add to it
 * at once, while the private setter stops outside code from swapping the list. Two subclasses
 * share that list and differ only by their own TypeIdentifier string.
 */
using System.Collections.Generic;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.SidexisDriver.Common
{
    public class AcquisitionServerConfiguration
    {
        public const string TypeIdentifier = "AcquisitionServerConfiguration";

        public AcquisitionServerConfiguration()
        {
            AcquisitionServers = new List<AcquisitionServer>();
        }

        public List<AcquisitionServer> AcquisitionServers { get; private set; }
    }

    public class ExtendedAcquisitionServerConfiguration : AcquisitionServerConfiguration
    {
        /// <summary>
        /// Constants are static, so which identifier a caller reads depends on the type named in
        /// code, not on the runtime object.
        /// </summary>
        public new const string TypeIdentifier = "ExtendedAcquisitionServerConfiguration";
    }

    public class ExtendedAcquisitionServerConfigurationV2 : AcquisitionServerConfiguration
    {
        public new const string TypeIdentifier = "ExtendedAcquisitionServerConfigurationV2";
    }
}
