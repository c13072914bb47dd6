/*
 * Holds the four parts of a version number as plain integers, with no validation and no defaults
 * beyond 0.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DTOs
{
    public class DataProcessingDTO
    {
        public int VersionMajor { get; set; }

        public int VersionMinor { get; set; }

        public int VersionBuild { get; set; }

        public int VersionRevision { get; set; }
    }
}
