/*
 * Holds a program's name, description and type as plain strings, serialized under their property
 * names.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    public class DeviceProgramDescription
    {	
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }
}
