/*
 * Holds the minimum API version and revision as constants, which C# copies into calling assemblies
 * at compile time.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    public class NetApiVersion
    {
        public const short MinVersion = 1;
        public const short MinRevision = 22;
    }
}
